/*
 * Code-behind for the login page: it builds a LoginViewModel as the page's binding context and
 * gives it two callbacks that move keyboard focus to the email or password entry. Pressing Return
 * in the email entry moves focus to the password entry, and pressing it there runs the login
 * command.
 */
using JuryApp.Controls;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Services;
using JuryApp.Core.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : BaseView
    {
        readonly LoginViewModel _loginViewModel;

        public Login()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _loginViewModel = new LoginViewModel(this);
            _loginViewModel.EmailFocus = EmailFocus;
            _loginViewModel.PwdFocus = PasswordFocus;
            BindingContext = _loginViewModel;

            EmailEntry.Completed += (sender, e) => PasswordEntry.Focus();
            PasswordEntry.Completed += (sender, e) => _loginViewModel.LoginCommand.Execute(null);
        }

        void ShowPasswordTapped(Object sender, EventArgs e)
        {
        }

        void PasswordFocus()
        {
            // The view model can call this from any thread because the focus change is posted to
            // the main thread, so it happens later rather than before this method returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                PasswordEntry.Focus();
            });
        }

        void EmailFocus()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                EmailEntry.Focus();
            });
        }
    }
}
