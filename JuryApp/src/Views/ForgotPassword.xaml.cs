/*
 * Shows a password-reset page with its navigation bar hidden and binds it to a view model built
 * around the page. The view model receives a callback that focuses the email field, and pressing
 * return in that field runs the view model's forgot-password command.
 */
using System;
using JuryApp.Core.ViewModels;
using JuryApp.Views.Base;
using Xamarin.Forms;

namespace JuryApp.Views
{
    public partial class ForgotPassword : JuryBasePage
    {
        private readonly ForgotPasswordViewModel _forgotPasswordViewModel;

        public ForgotPassword()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            _forgotPasswordViewModel = new ForgotPasswordViewModel(this);
            BindingContext = _forgotPasswordViewModel;
            _forgotPasswordViewModel.EmailIdFocus = EmailAddressFocus;
            
            EmailEntry.Completed += (sender, e) =>
            {
                _forgotPasswordViewModel.ForgotPasswordCommand.Execute(null);

            };
        }
        private void EmailAddressFocus()
        {
            // The focus request is queued on the main thread because the view model may invoke
            // this callback from elsewhere.
            Device.BeginInvokeOnMainThread(() =>
            {
                EmailEntry.Focus();
            });
        }
       
        private void EmailEntryFocused(object sender, EventArgs e)
        {
         
        }
        
    }
}
