/*
 * Collects the current password and a new password typed twice, checks them locally, and sends
 * them to the password service. ChangePasswordCommand runs the checks in a fixed order. The first
 * field that fails gets an alert and focus; only when all pass does the command call the service,
 * then clear the fields and pop the page on success. Three eye-icon commands each flip one entry
 * between shown and hidden, keeping an icon name and a visibility flag in step. The view must
 * assign the three focus actions before the command runs.
 */
using System;

using Xamarin.Forms;

using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using System.Threading.Tasks;

namespace JuryApp.Core.ViewModels
{
    public class ChangePasswordViewModel : BaseViewModel
    {
        #region Properties

        private Command _changePasswordCommand;

        /// <summary>
        /// Plain setter with no change notification; the view writes it through binding, and
        /// ClearFormFields resets it to empty.
        /// </summary>
        private string _currentPassword;
        public string CurrentPassword
        {
            get { return _currentPassword; }
            set { _currentPassword = value; }
        }

        private string _newPassword;
        public string NewPassword
        {
            get { return _newPassword; }
            set { _newPassword = value; }
        }

        private string _confirmNewPassword;
        public string ConfirmNewPassword
        {
            get { return _confirmNewPassword; }
            set { _confirmNewPassword = value; }
        }

        public Command ChangePasswordCommand
        {
            get
            {
                return _changePasswordCommand;
            }
            set
            {
                SetProperty(ref _changePasswordCommand, value);
            }
        }

        public Command ShowPasswordIconTapped { get; set; }
        public Command ShowConfirmPasswordIconTapped { get; set; }
        public Command ShowNewPasswordIconTapped { get; set; }

        /// <summary>
        /// Supplied by the view to move focus into the current-password entry. It is invoked
        /// directly after a failed check, so a null action throws and ends in the catch as an
        /// unexpected error.
        /// </summary>
        private Action _currentPasswordFocus;
        public Action CurrentPasswordFocus
        {
            get { return _currentPasswordFocus; }
            set { SetProperty(ref _currentPasswordFocus, value); }
        }

        private Action _newPasswordFocus;
        public Action NewPasswordFocus
        {
            get { return _newPasswordFocus; }
            set { SetProperty(ref _newPasswordFocus, value); }
        }

        private Action _confirmNewPassFocus;
        public Action ConfirmNewPassFocus
        {
            get { return _confirmNewPassFocus; }
            set { SetProperty(ref _confirmNewPassFocus, value); }
        }

        /// <summary>
        /// Auto-property with no notification of its own, so the toggle methods raise
        /// PropertyChanged for it by hand.
        /// </summary>
        public string ShowPasswordIcon { get; set; }
        private bool _isShowPasswordEntry = true;
        public bool IsShowPasswordEntry
        {
            get { return _isShowPasswordEntry; }
            set { SetProperty(ref _isShowPasswordEntry, value); }
        }

        public string ShowConfirmPasswordIcon { get; set; }
        private bool _isShowConfirmPassEntry = true;
        public bool IsShowConfirmPassEntry
        {
            get { return _isShowConfirmPassEntry; }
            set { SetProperty(ref _isShowConfirmPassEntry, value); }
        }

        public string ShowNewPasswordIcon { get; set; }
        private bool _isShowNewPasswordEntry = true;
        public bool IsShowNewPasswordEntry
        {
            get { return _isShowNewPasswordEntry; }
            set { SetProperty(ref _isShowNewPasswordEntry, value); }
        }

        #endregion

        #region Constructors

        public ChangePasswordViewModel(IPage page) : base(page)
        {
            // The command parameter is ignored; all input comes from the three password
            // properties.
            ChangePasswordCommand = new Command(async (item) => await ChangePasswordCommandExecuted());

            ShowPasswordIconTapped = new Command(() =>
            {
                OnShowPasswordTapped();
            });

            ShowConfirmPasswordIconTapped = new Command(() =>
            {
                OnShowConfirmPasswordTapped();
            });

            ShowNewPasswordIconTapped = new Command(() =>
            {
                OnShowNewPasswordTapped();
            });

            // Every entry starts with the open-eye icon while its flag is true; the first tap
            // switches it to the closed icon.
            ShowPasswordIcon = "icn_eye_open";
            ShowConfirmPasswordIcon = "icn_eye_open";
            ShowNewPasswordIcon = "icn_eye_open";
        }

        #endregion

        #region Private Methods
        async Task ChangePasswordCommandExecuted()
        {
            // A second tap while a change is running is dropped.
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;

                // Checks run current, new, confirm, then match. The first failure shows its
                // message, focuses that entry and returns, and the finally block still calls
                // OnApiCallCompleted. Whitespace-only input counts as empty.
                if (string.IsNullOrWhiteSpace(CurrentPassword))
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyCurrentPassword);
                    CurrentPasswordFocus();
                    return;
                }

                if (string.IsNullOrWhiteSpace(NewPassword))
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyPassword);
                    NewPasswordFocus();
                    return;
                }

                if (string.IsNullOrWhiteSpace(ConfirmNewPassword))
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyConfirmPassword);
                    ConfirmNewPassFocus();
                    return;
                }

                // Ordinal, case-sensitive comparison: "Secret1" and "secret1" fail here and focus
                // the confirm entry.
                if (!string.Equals(NewPassword, ConfirmNewPassword))
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.PasswordAndConfirmPasswordShouldMatch);
                    ConfirmNewPassFocus();
                    return;
                }

                OnBeforeApiCall();

                // All three values are sent, and NewPassword equals ConfirmNewPassword by this
                // point. A null response would throw at IsSuccess and end in the catch below.
                ChangePasswordResponse response = await this._service.ChangePassword(CurrentPassword, NewPassword, ConfirmNewPassword);

                // On success the server's message is shown, the fields are emptied and the page is
                // popped; on failure the server's message is shown and the form stays filled for
                // another try.
                if (response.IsSuccess)
                {
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                    ClearFormFields();
                    await Page.PopPage();
                }
                else
                {
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown as an unexpected error, and the finally block
                // still runs.
                Logger.Error("Ooops! Something went wrong while Processing ForgotPasswordCommandExecuted. Exception: {0}", ex.ToString());
                await Page.ShowAlert(AppResources.AppTitle, AppResources.UnExpectedError);
            }
            finally
            {
                OnApiCallCompleted();
            }
        }

        private void ClearFormFields()
        {
            CurrentPassword = string.Empty;
            NewPassword = string.Empty;
            ConfirmNewPassword = string.Empty;
        }

        /// <summary>
        /// Picks the icon from the flag before flipping it. With the flag true the icon becomes
        /// icn_eye_closed.png and the flag false; the next tap restores icn_eye_open.png and true.
        /// </summary>
        private void OnShowPasswordTapped()
        {
            ShowPasswordIcon = IsShowPasswordEntry ? "icn_eye_closed.png" : "icn_eye_open.png";
            IsShowPasswordEntry = !IsShowPasswordEntry;
            OnPropertyChanged("ShowPasswordIcon");
            OnPropertyChanged("IsShowPasswordEntry");
        }

        /// <summary>
        /// Same toggle for the confirm entry, with its own icon and flag.
        /// </summary>
        private void OnShowConfirmPasswordTapped()
        {
            ShowConfirmPasswordIcon = IsShowConfirmPassEntry ? "icn_eye_closed.png" : "icn_eye_open.png";
            IsShowConfirmPassEntry = !IsShowConfirmPassEntry;
            OnPropertyChanged("ShowConfirmPasswordIcon");
            OnPropertyChanged("IsShowConfirmPassEntry");
        }

        /// <summary>
        /// Same toggle for the new-password entry, with its own icon and flag.
        /// </summary>
        private void OnShowNewPasswordTapped()
        {
            ShowNewPasswordIcon = IsShowNewPasswordEntry ? "icn_eye_closed.png" : "icn_eye_open.png";
            IsShowNewPasswordEntry = !IsShowNewPasswordEntry;
            OnPropertyChanged("ShowNewPasswordIcon");
            OnPropertyChanged("IsShowNewPasswordEntry");
        }
        #endregion
    }
}
