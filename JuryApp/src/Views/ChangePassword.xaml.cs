/*
 * Builds a password-change page where completing each of the three entries moves focus to the
 * next, and completing the last one runs the view model's ChangePasswordCommand. The view model
 * gets three callbacks that send focus back to a chosen entry, and each callback queues the Focus
 * call on the main thread.
 */
using JuryApp.Core.ViewModels;
using JuryApp.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePassword : JuryBasePage
    {
        private readonly ChangePasswordViewModel _changePasswordViewModel;

        public ChangePassword()
        {
            // This must run first, because it assigns the named entries whose Completed events are
            // wired below.
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _changePasswordViewModel = new ChangePasswordViewModel(this);
            BindingContext = _changePasswordViewModel;
            _changePasswordViewModel.CurrentPasswordFocus = CurrentPasswordFocus;
            CurrentPassEntry.Completed += (sender, e) =>
            {
                NewPassEntry.Focus();
            };
            _changePasswordViewModel.NewPasswordFocus = NewPasswordFocus;
            NewPassEntry.Completed += (sender, e) =>
            {
                ConfirmNewPassEntry.Focus();
            };
            _changePasswordViewModel.ConfirmNewPassFocus = ConfirmNewPassFocus;
            ConfirmNewPassEntry.Completed += (sender, e) =>
            {
                // Pressing return on the last entry runs the same command as the view model,
                // passing no parameter.
                _changePasswordViewModel.ChangePasswordCommand.Execute(null);
            };
        }

        private void CurrentPasswordFocus()
        {
            // The focus is queued rather than run at once, so the view model can call this from
            // any thread and it returns before focus changes.
            Device.BeginInvokeOnMainThread(() => {
                CurrentPassEntry.Focus();
            });
        }

        private void NewPasswordFocus()
        {
            Device.BeginInvokeOnMainThread(() => {
                NewPassEntry.Focus();
            });
        }

        private void ConfirmNewPassFocus()
        {
            Device.BeginInvokeOnMainThread(() => {
                ConfirmNewPassEntry.Focus();
            });
        }
    }
}
