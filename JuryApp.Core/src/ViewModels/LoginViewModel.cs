/*
 * Backs the login screen with commands for email and password login, Sign in with Apple, Facebook
 * sign-in, the forgot-password, registration, privacy and terms pages, skipping to Home, and
 * toggling password visibility. Each sign-in path calls the backend. On success it sends an
 * analytics event, saves the returned data with JuryAppUtils.SaveLogInDetails and makes Home the
 * start page. The Apple and Facebook paths first ask the service whether the external account is
 * verified, and send unverified accounts to a registration page. Most handlers share IsBusy, so
 * only one of them runs at a time.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;
using Plugin.FacebookClient;
using JuryApp.Core.Common;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using Newtonsoft.Json;
using JuryApp.Core.Helpers;
using JuryApp.Core.ResourceFiles;

namespace JuryApp.Core.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
       #region Private Field
        Command _loginCommand;
        Command _forgotPasswordCommand;
        Command _createAccountCommand;
        Command _termsAndCondition;
        Command _privacyPolicy;
        Command _skipCommand;
        /// <summary>
        /// Fetched from DependencyService just before each analytics event rather than in the
        /// constructor.
        /// </summary>
        IFirebaseAnalytics eventTracker;
        #endregion

        #region Constructor
        public LoginViewModel(IPage page):base(page)
        {
            // DependencyService returns null when no platform implementation is registered, and
            // IsAppleSignInAvailable allows for that.
            appleSignInService = DependencyService.Get<IAppleSignInService>();
            
            SignInWithAppleCommand = new Command(async () => await ExecuteAppleLoginCommandAsync());
            LoginCommand = new Command(async () => await ExecuteLoginCommandAsync());
            ForgotPwdCommand = new Command(async () => await ExecuteForgotPasswordCommand());
            CreateAccountCommand = new Command(async () => await ExecuteCreateAccountCommand());
            TermsAndConditionCommand = new Command(async () => await ExecuteTermsAndConditionCommand());
            PrivacyPolicyCommand = new Command(async () => await ExecutePrivacyPolicyCommand());
            // This is the only command built with a CanExecute predicate, so the others are never
            // disabled by the command itself.
            FaceBookSignInCommand = new Command(async () => await ExecuteFacebookLoginCommand(), () => CanExecuteCommand());
            SkipTappedCommand = new Command(async () => await ExecuteSkipTappedCommand());
            ShowPasswordIconTapped = new Command(() => OnShowPasswordTapped());

            ShowPasswordIcon = "icn_eye_open";
        }
        #endregion

        #region Public Properties
        IAppleSignInService appleSignInService;
        /// <summary>
        /// False when the service was not resolved or reports that it is unavailable; the view can
        /// use this to hide the Apple button.
        /// </summary>
        public bool IsAppleSignInAvailable => appleSignInService?.IsAvailable ?? false;
        public ICommand SignInWithAppleCommand { get; set; }
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }
        public Command LoginCommand
        {
            get => _loginCommand;
            private set => SetProperty(ref _loginCommand, value);
        }

        public Command ForgotPwdCommand
        {
            get => _forgotPasswordCommand;
            private set => SetProperty(ref _forgotPasswordCommand, value);
        }

        public Command CreateAccountCommand
        {
            get => _createAccountCommand;
            private set => SetProperty(ref _createAccountCommand, value);
        }
        public Command TermsAndConditionCommand
        {
            get => _termsAndCondition;
            private set => SetProperty(ref _termsAndCondition, value);
        }

        public Command PrivacyPolicyCommand
        {
            get => _privacyPolicy;
            private set => SetProperty(ref _privacyPolicy, value);
        }

        public Command SkipTappedCommand
        {
            get => _skipCommand;
            private set => SetProperty(ref _skipCommand, value);
        }

        public ICommand FaceBookSignInCommand { get; set; }
        public ICommand ShowPasswordIconTapped { get; set; }
        public Action EmailFocus
        {
            get => _emailFocus;
            set => SetProperty(ref _emailFocus, value);
        }
        public Action PwdFocus
        {
            get => _pwdFocus;
            set => SetProperty(ref _pwdFocus, value);
        }
        public Action ClearEntries
        {
            get => clearEntries;
            set => SetProperty(ref clearEntries, value);
        }
        /// <summary>
        /// This property raises no notification of its own, so OnShowPasswordTapped raises
        /// PropertyChanged for it by name.
        /// </summary>
        public string ShowPasswordIcon { get; set; }
        public bool IsShowPasswordEntry
        {
            get => _isShowPasswordEntry;
            set => SetProperty(ref _isShowPasswordEntry, value);
        }

        string _email;
        string _password;
        Action _emailFocus;
        Action _pwdFocus;
        Action clearEntries;
        #endregion

        #region Public Events
        /// <summary>
        /// Starts with an empty delegate, so invoking it needs no null check.
        /// </summary>
        public event EventHandler OnSignIn = delegate { };
        #endregion

        #region Private Methods

        /// <summary>
        /// Signs in through the platform Apple service, reconciles the result with a locally stored
        /// Apple user, then asks the backend whether that user id is verified. A null account ends
        /// the flow with no alert, and exceptions are only logged.
        /// </summary>
        private async Task ExecuteAppleLoginCommandAsync()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                IsLoading = true;

                var account = await appleSignInService.SignInAsync();
                if (account != null)
                {
                    var appleAccount = new AppleAccount();
                    // The first sign-in for a UserId saves the returned account locally. Later
                    // sign-ins copy the stored name and email back into account, so
                    // RegistrationApple still receives them.
                    if (account.UserId !=null)
                    {
                         appleAccount = await _dataStore.GetAppleUser(account.UserId);
                        if(appleAccount==null)
                        {
                            await _dataStore.SaveAppleUser(account);
                            appleAccount = new AppleAccount();
                            // appleAccount is rebuilt with only the UserId, which is the one field
                            // ExecuteLoginWithAppleId reads.
                            appleAccount.UserId = account.UserId;
                        }
                        else
                        {
                            account.FirstName = appleAccount.FirstName;
                            account.LastName = appleAccount.LastName;
                            account.Email = appleAccount.Email;
                        }
                    }
                    // A null UserId skipped the lookup above and ends in the failure alert below.
                    if (account.UserId != null)
                    {
                        AppleVerificationResponse response = await _service.VerifyAppleAccount(account.UserId);

                        // A null response compares unequal to true, so it takes the failure
                        // branch.
                        if (response?.IsSuccess == true)
                        {
                            // Verified users log in directly, while others go to RegistrationApple
                            // with the merged account.
                            if (response.Data.IsVerified) await ExecuteLoginWithAppleId(appleAccount);
                            else await Page.NavigateTo(PageEnum.RegistrationApple, account);
                        }
                        else
                        {
                            await Page.ShowAlert(AppResources.AppTitle, AppResources.AppleLoginFailed);
                        }
                    }
                    else
                    {
                        await Page.ShowAlert(AppResources.AppTitle, AppResources.AppleLoginFailed);
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteAppleLoginCommandAsync. Exception: {0}", ex.ToString());
            }
            finally
            {
                // Both flags are cleared on every exit, including the silent return when account
                // is null.
                IsBusy = false;
                IsLoading = false;
            }
        }

        /// <summary>
        /// Logs in by calling Register with the Apple id, SignUpType.Apple and the stored FCM
        /// token, and saves the returned Data on success. It runs inside the caller's try, so its
        /// exceptions are logged there.
        /// </summary>
        private async Task ExecuteLoginWithAppleId(AppleAccount appleAccount)
        {
            var loginResponce = await _service.Register(new User
            {
                AppleId = appleAccount.UserId,
                SignUpType = SignUpType.Apple,
                FCMToken = Settings.FCMToken
            });
            if (loginResponce.IsSuccess)
            {
                eventTracker = DependencyService.Get<IFirebaseAnalytics>();
                eventTracker.SendEvent("Apple_Sign_In");
                await JuryAppUtils.SaveLogInDetails(loginResponce.Data);
                Page.SetStartPage(PageEnum.Home);
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, loginResponce.Message);
            }
        }

        /// <summary>
        /// Checks in this order: email present, email well formed, password present. Each failure
        /// shows its own alert and moves focus to the field at fault.
        /// </summary>
        private async Task ExecuteLoginCommandAsync()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                if (string.IsNullOrWhiteSpace(Email))
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyEmail);
                    // The view must assign EmailFocus and PwdFocus. A null delegate throws here,
                    // and the catch below only logs it, without an alert.
                    EmailFocus.Invoke();
                    return;
                }
                if (!JuryAppUtils.IsValidEmail(Email))
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyValidEmail);
                    EmailFocus.Invoke();
                    return;
                }
                if (string.IsNullOrWhiteSpace(Password))
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyPassword);
                    PwdFocus.Invoke();
                    return;
                }
                IsBusy = true;
                IsLoading = true;
                var loginResponce = await _service.Login(Email, Password);               
                if (loginResponce.IsSuccess)
                {
                    eventTracker = DependencyService.Get<IFirebaseAnalytics>();
                    eventTracker.SendEvent("Sign_In");
                    await JuryAppUtils.SaveLogInDetails(loginResponce.Data);
                    Page.SetStartPage(PageEnum.Home);
                    // The fields are cleared only after a successful login; on failure the entered
                    // values stay so the user can correct them.
                    ClearFormFields();
                }
                else
                    await Page.ShowAlert(AppResources.AppTitle, loginResponce.Message);
            }
            catch (Exception ex)
            {
                // A network or service exception is logged but the user sees no alert; the finally
                // block still resets the busy flags.
                Logger.Error("Ooops! Something went wrong while Processing ExecuteLoginCommand. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
                IsLoading = false;
            }
        }

        private async Task ExecuteForgotPasswordCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            
            try
            {
                // Email and Password are emptied before leaving, so they are blank if the user
                // returns to this page.
                ClearFormFields();
                await Page.NavigateTo(PageEnum.ForgotPassword);
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteForgotPasswordCommand. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task ExecuteCreateAccountCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                ClearFormFields();
                await Page.NavigateTo(PageEnum.Registration);
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteCreateAccountCommand. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }
        private void ClearFormFields()
        {
            Email = string.Empty;
            Password = string.Empty;
        }

        private async Task ExecutePrivacyPolicyCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // The same page is opened by ExecuteTermsAndConditionCommand; the first argument,
                // true here and false there, is the only difference.
                await Page.NavigateTo(PageEnum.PrivacyAndTerms, true,true);
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteTermsAndConditionsCommand. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task ExecuteSkipTappedCommand()
        {
            // Unlike the other handlers, this one navigates without the IsBusy guard.
            await Page.NavigateTo(PageEnum.Home);
        }

        private async Task ExecuteTermsAndConditionCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                await Page.NavigateTo(PageEnum.PrivacyAndTerms, false,true);
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteTermsAndConditionsCommand. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Facebook flow. IsBusy is set without being checked first. On the success path it is
        /// cleared by OnApiCallCompleted in ExecuteFacebookLoginOrSignup or in its catch, and the
        /// other two branches clear it directly.
        /// </summary>
        async Task ExecuteFacebookLoginCommand()
        {
            IsBusy = true;
            IsLoading = true;
            FacebookProfileDetail facebookProfile = null;
            try
            {
                // Any exception from the Facebook client is swallowed, which leaves
                // facebookProfile null and leads to the failure alert below.
                facebookProfile = await GetFacebookProfileDetail();
            }
            catch (Exception) { }

            // Only a profile with a FacebookId goes on to the backend. A cancelled login returns a
            // profile marked Canceled with no id, and that ends quietly.
            if (!string.IsNullOrEmpty(facebookProfile?.FacebookId))
            {
                // An exception from the verify or register calls is logged, and IsBusy and
                // IsLoading are cleared as OnApiCallCompleted would.
                try
                {
                    await ExecuteFacebookLoginOrSignup(facebookProfile);
                }
                catch (Exception ex)
                {
                    Logger.Error("Ooops! Something went wrong while Processing ExecuteFacebookLoginCommand. Exception: {0}", ex.ToString());
                    OnApiCallCompleted();
                }
            }
            else if (facebookProfile?.ActionStatus == FacebookActionStatus.Canceled)
            {
                IsBusy = false;
                IsLoading = false;
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.FacebookLoginFailed);
                IsBusy = false;
                IsLoading = false;
            }
        }

        async Task<FacebookProfileDetail> GetFacebookProfileDetail()
        {
            // Starts as an empty profile, so a cancelled or failed login still returns an object.
            // If deserialization yields null, null is returned and the caller treats it as a
            // failure.
            FacebookProfileDetail facebookProfile = new FacebookProfileDetail();
            // Any existing Facebook session is ended first, so LoginAsync starts a new login for
            // the account chosen now.
            if (CrossFacebookClient.Current.IsLoggedIn)
                CrossFacebookClient.Current.Logout();

            var loginResponse = await CrossFacebookClient.Current.LoginAsync(new string[] { "email" });
            if (loginResponse.Status == FacebookActionStatus.Completed)
            {
                // Asks for the email, first_name and last_name fields, and the JSON text in Data
                // is deserialized into the profile.
                var facebookProfileData = await CrossFacebookClient.Current.RequestUserDataAsync(
                    new string[] { "email", "first_name", "last_name" }, // Fields
                    new string[] { "email" } // Permissions
                    );

                if (facebookProfileData.Status == FacebookActionStatus.Completed)
                {
                    facebookProfile = JsonConvert.DeserializeObject<FacebookProfileDetail>(facebookProfileData.Data);
                    if (facebookProfile != null)
                    {
                        // The picture URL and active token are added only when deserialization
                        // produced a profile.
                        facebookProfile.ProfilePicUrl = await GetFacebookProfilePicUrl(facebookProfile.FacebookId);
                        facebookProfile.FacebookToken = CrossFacebookClient.Current.ActiveToken;
                    }
                }
            }
            else if(loginResponse.Status == FacebookActionStatus.Canceled)
            {
                // Only the cancel status is recorded. Other failed statuses leave the empty
                // profile, which the caller reports with the FacebookLoginFailed alert.
                facebookProfile.ActionStatus = loginResponse.Status;
            }

            return facebookProfile;
        }

        /// <summary>
        /// Queries the Graph path me/picture. redirect=false asks for a JSON description instead of
        /// the image itself, and the URL is read from its Data.
        /// </summary>
        async Task<string> GetFacebookProfilePicUrl(string facebookId)
        {
            // Send request without showing facebook login dialog.
            var picResponse = await CrossFacebookClient.Current.QueryDataAsync("me/picture?type=large&redirect=false", new string[] { "public_profile" });

            if (picResponse != null && picResponse.Status == FacebookActionStatus.Completed)
            {
                FacebookProfilePicResponse facebookProfileResponse = JsonConvert.DeserializeObject<FacebookProfilePicResponse>(picResponse?.Data);

                // Returns null when the response has no data or no URL, and likewise when the
                // query does not complete.
                return facebookProfileResponse?.Data?.ProfilePicUrl;
            }
            return null;
        }

        /// <summary>
        /// Asks the backend whether this Facebook id and email are verified. It then either logs
        /// in, or opens RegistrationFB with the profile, adding the picture bytes when a URL is
        /// known. The trailing OnApiCallCompleted runs only if nothing above throws; otherwise the
        /// caller's catch runs it.
        /// </summary>
        async Task ExecuteFacebookLoginOrSignup(FacebookProfileDetail facebookProfile)
        {

            OnBeforeApiCall(null);
            FacebookVerificationResponse verificationResult = await _service.VerifyFacebookAccount(facebookProfile.FacebookId, facebookProfile.Email);

            if (verificationResult?.IsSuccess == true)
            {
                if (verificationResult.Data.IsVerified)
                {
                    await ExecuteLoginWithFacebookId(facebookProfile);
                }
                else
                {
                    //This will show Signup page and pre-fill Facebook email id, First, Last name and show Profile Pic

                    if (!string.IsNullOrWhiteSpace(facebookProfile.ProfilePicUrl))
                    {
                        // A failed download gives null bytes instead of stopping the navigation to
                        // registration.
                        facebookProfile.FacebookProfilePicData = await GetImageByteArrayFromUrl(facebookProfile);
                    }

                    await Page.NavigateTo(PageEnum.RegistrationFB, facebookProfile);
                }
            }
            else
                await Page.ShowAlert(AppResources.AppTitle, AppResources.FacebookLoginFailed);

            OnApiCallCompleted();
        }

        /// <summary>
        /// Any download exception is turned into null, so a missing picture never blocks sign-up.
        /// </summary>
        private async Task<byte[]> GetImageByteArrayFromUrl(FacebookProfileDetail facebookProfile)
        {
            try
            {
                return await _service.GetImageByteArrayFromUrl(facebookProfile.ProfilePicUrl);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Logs in through Register with SignUpType.Social, passing the Facebook id, token and
        /// email. The success path matches the Apple login.
        /// </summary>
        private async Task ExecuteLoginWithFacebookId(FacebookProfileDetail facebookProfile)
        {
            var loginResponce = await _service.Register(new User
            {
                FacebookId = facebookProfile.FacebookId,
                FacebookToken = facebookProfile.FacebookToken,
                Email = facebookProfile.Email,
                SignUpType = SignUpType.Social,
                FCMToken = Helpers.Settings.FCMToken
            });
            if (loginResponce.IsSuccess)
            {
                eventTracker = DependencyService.Get<IFirebaseAnalytics>();
                eventTracker.SendEvent("Fb_Sign_In");
                await JuryAppUtils.SaveLogInDetails(loginResponce.Data);
                Page.SetStartPage(PageEnum.Home);
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, loginResponce.Message);
            }
        }


        /// <summary>
        /// Flips IsShowPasswordEntry and picks the icon from its value before the flip: true gives
        /// icn_eye_closed.png and false gives icn_eye_open.png. ShowPasswordIcon needs the manual
        /// notification because its setter raises none.
        /// </summary>
        private void OnShowPasswordTapped()
        {
            ShowPasswordIcon = IsShowPasswordEntry ? "icn_eye_closed.png" : "icn_eye_open.png";
            IsShowPasswordEntry = !IsShowPasswordEntry;
            OnPropertyChanged("ShowPasswordIcon");
            OnPropertyChanged("IsShowPasswordEntry");
        }

        /// <summary>
        /// Starts as true, so the first tap shows icn_eye_closed.png and sets IsShowPasswordEntry
        /// to false.
        /// </summary>
        private bool _isShowPasswordEntry = true;
        #endregion
    }
}
