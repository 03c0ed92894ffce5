/*
 * Drives a password-reset screen: the bound command checks the entered email, sends it to the
 * service's ForgotPassword call and shows the server's message in an alert. On success the form is
 * cleared and the start page becomes Login. EmailIdFocus is supplied by the view so that a failed
 * check can put focus back on the email field.
 */
using System;
using System.Threading.Tasks;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.ResourceFiles;
using Xamarin.Forms;

namespace JuryApp.Core.ViewModels
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        private Command _forgotPasswordCommand;
        private Action emailIdFocus;
        private string _forgotPasswordRequestEmail;

        public Command ForgotPasswordCommand
        {
            get => _forgotPasswordCommand;
            set => SetProperty(ref _forgotPasswordCommand, value);
        }

        public ForgotPasswordViewModel(IPage page) : base(page)
        {
            // The command parameter is ignored, so the bound control does not need to pass one.
            ForgotPasswordCommand = new Command(async (item) => await ForgotPasswordCommandExecuted());
        }

        public Action EmailIdFocus
        {
            get => emailIdFocus;
            set => SetProperty(ref emailIdFocus, value);
        }

        public string ForgotPasswordRequestEmail
        {
            get => _forgotPasswordRequestEmail;
            set => SetProperty(ref _forgotPasswordRequestEmail, value.Trim());
        }


        private async Task ForgotPasswordCommandExecuted()
        {
            // A second tap is dropped while a request is still running.
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                if (string.IsNullOrWhiteSpace(ForgotPasswordRequestEmail))
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyEmail);
                    // The view must assign EmailIdFocus before the command runs. If it is null,
                    // Invoke throws, and the catch turns that into the UnExpectedError alert.
                    EmailIdFocus.Invoke();
                    return;
                }
                if (!JuryAppUtils.IsValidEmail(ForgotPasswordRequestEmail))
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyValidEmail);
                    EmailIdFocus.Invoke();
                    return;
                }
                IsLoading = true;
                IsBusy = true;

                var forgotPwdResponse = await _service.ForgotPassword(ForgotPasswordRequestEmail);
                if (forgotPwdResponse.IsSuccess)
                {
                    ClearFormFields();
                    OnApiCallCompleted();
                    await Page.ShowAlert(AppResources.AppTitle,forgotPwdResponse.Message );
                    Page.SetStartPage(PageEnum.Login);
                }
                else
                {
                    OnApiCallCompleted();
                    await Page.ShowAlert(AppResources.AppTitle, forgotPwdResponse.Message);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteLoginCommand. Exception: {0}", ex.ToString());
                await Page.ShowAlert(AppResources.AppTitle, AppResources.UnExpectedError);
            }
            finally
            {
                // This runs on every exit, including the validation returns above, so
                // OnApiCallCompleted also runs when no request was sent.
                OnApiCallCompleted();
            }
        }

        private void ClearFormFields()
        {
            ForgotPasswordRequestEmail = string.Empty;
        }
    }
}
