/*
 * Shows a popup for searching and picking phone contacts, with all logic held by a view model
 * built from the current selection, a selection limit and a listener. Search-bar edits go to the
 * view model's search command. Save closes the popup and then runs the save command, while Cancel
 * only closes it.
 */
using System;
using System.Collections.Generic;
using JuryApp.Core.Interfaces;
using JuryApp.Core.ViewModels;
using JuryApp.Core.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneContactsSelectionPopUp : PopupPage
    {
        PhoneContactsSelectionviewModel _phoneContactsSelectionPopUpViewModel;
        public PhoneContactsSelectionPopUp(List<PhoneContact> selectedContacts, int maxNumberOfSelectionAllowed, IPhoneContactSelectionListener contactSelectionListener)
        {
            InitializeComponent();
            _phoneContactsSelectionPopUpViewModel = new PhoneContactsSelectionviewModel(selectedContacts,maxNumberOfSelectionAllowed,contactSelectionListener);
            // Binding the page to the view model lets the XAML bindings read from it.
            BindingContext = _phoneContactsSelectionPopUpViewModel;
        }

        void OnTextChanged(object sender, EventArgs e)
        {
            var searchBar = (SearchBar)sender;
            // The current search text is both checked by CanExecute and passed to Execute, so the
            // command can refuse a search.
            if (_phoneContactsSelectionPopUpViewModel.PerformSearchCommand.CanExecute(searchBar.Text))
            {
                _phoneContactsSelectionPopUpViewModel.PerformSearchCommand.Execute(searchBar.Text);
            }
        }

        async void OnSave(object sender, EventArgs e)
        {
            // The popup is closed before saving, so the save command runs after the page has left
            // the popup stack.
            await PopupNavigation.Instance.PopAsync();
            if (_phoneContactsSelectionPopUpViewModel.SavePhoneContactCommand.CanExecute(null))
            {
                _phoneContactsSelectionPopUpViewModel.SavePhoneContactCommand.Execute(null);
            }

        }

        async void OnCancel(object sender, EventArgs e)
        {

            // Only the popup is closed here, and the save command is not run.
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
