/*
 * Code-behind for a menu page that hides its navigation bar and binds itself to a
 * MainMenuViewModel built from this page. Every public member forwards to that view model: the two
 * action properties read and write its callbacks, and the methods pass on drawer opening, badge
 * counts and the selected menu item.
 */
using System;
using System.Runtime.CompilerServices;
using JuryApp.Core.Common;
using JuryApp.Controls;
using JuryApp.Core.Interfaces;
using JuryApp.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenu : BaseView
    {
        MainMenuViewModel _mainMenuViewModel;

        public Action<MenuItemData> MenuItemTappedAction
        {
            get => _mainMenuViewModel.MenuItemTappedAction;
            set => _mainMenuViewModel.MenuItemTappedAction = value;
        }

        public Action LogoutButtonTappedAction
        {
            get => _mainMenuViewModel.LogoutButtonTappedAction;
            set => _mainMenuViewModel.LogoutButtonTappedAction = value;
        }

        public MainMenu()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            // The view model is given this page and then set as BindingContext, so XAML bindings
            // resolve against it.
            _mainMenuViewModel = new MainMenuViewModel(this);
            BindingContext = _mainMenuViewModel;
        }

        public void IsMenuDrawerOpenCloseStateChanged(bool isPresented)
        {
            // Only opening is forwarded; when isPresented is false nothing happens.
            if (isPresented)
            {
                _mainMenuViewModel.OnMenuDrawerOpened();
            }
        }

        public void SetBadgeCountInMenu(MenuItems menuItem, int count)
        {
            _mainMenuViewModel.SetBadgeCount(menuItem, count);
        }

        public void SetSelectedMenu(MenuItems menuItem)
        {
            _mainMenuViewModel.SetSelectedMenu(menuItem);
        }
    }
}
