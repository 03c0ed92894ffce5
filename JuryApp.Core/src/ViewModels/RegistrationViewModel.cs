using JuryApp.Core.ResourceFiles;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO;

namespace JuryApp.Core.ViewModels
{
    /// <summary>
    /// registration view model.
    /// </summary>
    public class RegistrationViewModel : BaseViewModel
    {
        #region Private variables

        private User _registerUser;
        private byte[] _listingImage;
        private bool _displayDeletePhoto;
        private IFirebaseAnalytics eventTracker;

        private Command _registerCommand;

        private Command _alreadyHaveAnAccountCommand;
        private Command _privacyPolicyCommand;
        private Command _termsAndConditionsCommand;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the available states list.
        /// </summary>
        public List<string> StatesList { get; set; }

        /// <summary>
        /// Gets or sets the register user data model.
        /// </summary>
        public User RegisterUser
        {
            get
            {
                return _registerUser;
            }
            private set
            {
                SetProperty(ref _registerUser, value);
            }
        }

        /// <summary>
        /// Gets or sets the profile image stream.
        /// </summary>
        public byte[] ProfileImageStream { get; set; }

        /// <summary>
        /// Gets or sets the profile image url.
        /// </summary>
        public string ProfileImageUrl { get; set; }

        /// <summary>
        /// Gets or sets the listing image as byte array.
        /// </summary>
        public byte[] ListingImage
        {
            get
            {
                return _listingImage;
            }

            set
            {
                SetProperty(ref _listingImage, value);
                OnPropertyChanged("DisplayDeletePhoto");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display the delete photo.
        /// </summary>
        public bool DisplayDeletePhoto
        {
            get
            {
                // Derived purely from ListingImage; the setter only stores a value the getter
                // never reads, which is why ListingImage raises this property's change.
                if (ListingImage == null)
                {
                    return false;
                }

                return true;
            }

            set
            {
                SetProperty(ref _displayDeletePhoto, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is available as juror for private case.
        /// </summary>
        public bool IsJurorForPrivateCase
        {
            get
            {
                // RegisterUser is created in both constructors before any binding reads this, so
                // it is never null here.
                return RegisterUser.IsJurorForPrivateCase;
            }

            set
            {
                RegisterUser.IsJurorForPrivateCase = value;
                OnPropertyChanged(nameof(PrivateCaseRadioButtonImage));
                OnPropertyChanged(nameof(PrivateCaseBorderColor));
                OnPropertyChanged(nameof(PrivateCaseTextColor));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is available as juror for public case.
        /// </summary>
        public bool IsJurorForPublicCase
        {
            get
            {
                return RegisterUser.IsJurorForPublicCase;
            }

            set
            {
                RegisterUser.IsJurorForPublicCase = value;
                OnPropertyChanged(nameof(PublicCaseTextColor));
                OnPropertyChanged(nameof(PublicCaseRadioButtonImage));
                OnPropertyChanged(nameof(PublicCaseBorderColor));
            }
        }

        public bool IsNormalSignUp
        {
            get
            {
                // Null RegisterUser counts as normal sign-up because both null-conditional
                // comparisons yield true; only Social and Apple skip the password checks in
                // ValidateSignUpFields.
                return RegisterUser?.SignUpType != SignUpType.Social && RegisterUser?.SignUpType != SignUpType.Apple;
            }
        }

        /// <summary>
        /// Gets the private case radio button image.
        /// </summary>
        public string PrivateCaseRadioButtonImage
        {
            get
            {
                if (!this.IsJurorForPrivateCase)
                {
                    return "btn_check";
                }

                return "btn_check_active";
            }
        }

        /// <summary>
        /// Gets the public case radio button image.
        /// </summary>
        public string PublicCaseRadioButtonImage
        {
            get
            {
                if (!this.IsJurorForPublicCase)
                {
                    return "btn_check";
                }

                return "btn_check_active";
            }
        }

        /// <summary>
        /// Gets the private case border color.
        /// </summary>
        public Color PrivateCaseBorderColor
        {
            get
            {
                if (!this.IsJurorForPrivateCase)
                {
                    return (Color)Application.Current.Resources["BlueBorderColor"];
                }

                return (Color)Application.Current.Resources["YellowBorderColor"];
            }
        }

        /// <summary>
        /// Gets the public case border color.
        /// </summary>
        public Color PublicCaseBorderColor
        {
            get
            {
                if (!this.IsJurorForPublicCase)
                {
                    return (Color)Application.Current.Resources["BlueBorderColor"];
                }

                return (Color)Application.Current.Resources["YellowBorderColor"];
            }
        }

        /// <summary>
        /// Gets the private case text color.
        /// </summary>
        public Color PrivateCaseTextColor
        {
            get
            {
                if (!this.IsJurorForPrivateCase)
                {
                    return (Color)Application.Current.Resources["BlueTextColor"];
                }

                return (Color)Application.Current.Resources["YellowTextColor"];
            }
        }

        /// <summary>
        /// Gets the public case text color.
        /// </summary>
        public Color PublicCaseTextColor
        {
            get
            {
                if (!this.IsJurorForPublicCase)
                {
                    return (Color)Application.Current.Resources["BlueTextColor"];
                }

                return (Color)Application.Current.Resources["YellowTextColor"];
            }
        }

        /// <summary>
        /// Gets the register command.
        /// </summary>
        /// <value>
        /// The register command.
        /// </value>
        public Command RegisterCommand
        {
            get
            {
                return _registerCommand;
            }

            private set
            {
                SetProperty(ref _registerCommand, value);
            }
        }

        /// <summary>
        /// Gets the already have an account command.
        /// </summary>
        /// <value>
        /// The already have an account command.
        /// </value>
        public Command AlreadyHaveAnAccountCommand
        {
            get
            {
                return _alreadyHaveAnAccountCommand;
            }

            private set
            {
                SetProperty(ref _alreadyHaveAnAccountCommand, value);
            }
        }

        /// <summary>
        /// Gets the privacy policy command.
        /// </summary>
        /// <value>
        /// The privacy policy command.
        /// </value>
        public Command PrivacyPolicyCommand
        {
            get
            {
                return _privacyPolicyCommand;
            }

            private set
            {
                SetProperty(ref _privacyPolicyCommand, value);
            }
        }

        /// <summary>
        /// Gets the terms and conditions command.
        /// </summary>
        /// <value>
        /// The terms and conditions command.
        /// </value>
        public Command TermsAndConditionsCommand
        {
            get
            {
                return _termsAndConditionsCommand;
            }

            private set
            {
                SetProperty(ref _termsAndConditionsCommand, value);
            }
        }

        /// <summary>
        /// Gets or sets the on private case selected command.
        /// </summary>
        /// <value>
        /// The on private case selected command.
        /// </value>
        public ICommand OnPrivateCaseSelectedCommand { get; set; }

        /// <summary>
        /// Gets or sets the on public case selected command.
        /// </summary>
        /// <value>
        /// The on public case selected command.
        /// </value>
        public ICommand OnPublicCaseSelectedCommand { get; set; }

        /// <summary>
        /// Gets or sets the on continue without registration command.
        /// </summary>
        /// <value>
        /// The on continue without registration command.
        /// </value>
        public ICommand SkipRegistrationCommand { get; set; }

        /// <summary>
        /// Gets or sets the terms and conditions selection changed command.
        /// </summary>
        /// <value>
        /// The terms and conditions selection changed command.
        /// </value>
        public ICommand TermsAndConditionsChangedCommand { get; set; }

        #endregion

        /// <summary>
        /// Gets or sets the show password icon tapped.
        /// </summary>
        public ICommand ShowPasswordIconTapped { get; set; }

        /// <summary>
        /// Gets or sets the show confirm password icon tapped.
        /// </summary>
        public ICommand ShowConfirmPasswordIconTapped { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for EmailAddress.
        /// </summary>
        public Action EmailAddressFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for MobilePhone.
        /// </summary>
        public Action MobilePhoneFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for FirstName.
        /// </summary>
        public Action FirstNameFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for LastName.
        /// </summary>
        public Action LastNameFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for Password.
        /// </summary>
        public Action PasswordFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for ConfirmPassword.
        /// </summary>
        public Action ConfirmPasswordFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for Address.
        /// </summary>
        public Action AddressFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for UserName.
        /// </summary>
        public Action UserNameFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for City.
        /// </summary>
        public Action CityFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for State.
        /// </summary>
        public Action StateFocus { get; set; }

        /// <summary>
        /// Gets or sets the focus navigation action for ZipCode.
        /// </summary>
        public Action ZipCodeFocus { get; set; }

        /// <summary>
        /// Gets or sets the show password icon.
        /// </summary>
        public string ShowPasswordIcon { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is show password entry.
        /// </summary>
        public bool IsShowPasswordEntry
        {
            get
            {
                return _isShowPasswordEntry;
            }

            set
            {
                SetProperty(ref _isShowPasswordEntry, value);
            }
        }

        /// <summary>
        /// Gets or sets the show confirm password icon.
        /// </summary>
        public string ShowConfirmPasswordIcon { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is show confirm pass entry.
        /// </summary>
        public bool IsShowConfirmPassEntry
        {
            get
            {
                return _isShowConfirmPassEntry;
            }

            set
            {
                SetProperty(ref _isShowConfirmPassEntry, value);
            }
        }

        /// <summary>
        /// Both entries start masked; true here means the password is hidden.
        /// </summary>
        private bool _isShowPasswordEntry = true;
        private bool _isShowConfirmPassEntry = true;

        #region Constructors

        public RegistrationViewModel(IPage page, FacebookProfileDetail facebookProfileDetail)
            : base(page)
        {
            this.RegisterUser = new User();
            this.SetUserDetailsAsPerSignUpType(facebookProfileDetail: facebookProfileDetail);
            this.InitailSetUp();
        }

        public RegistrationViewModel(IPage page, AppleAccount appleAccount)
          : base(page)
        {
            this.RegisterUser = new User();
            this.SetUserDetailsAsPerSignUpType(appleAccount: appleAccount);
            this.InitailSetUp();
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Implement RegistrationViewModel Initial Settings.
        /// </summary>
        private void InitailSetUp()
        {
            // Called after SetUserDetailsAsPerSignUpType so the user and sign-up type already
            // exist when commands and bindings attach.
            this.StatesList = JuryAppUtils.GetStatesList();

            // Without the second argument the command would never be disabled; CanExecuteCommand
            // comes from the base class.
            this.RegisterCommand = new Command(async () => await this.ExecuteRegisterCommand(), () => this.CanExecuteCommand());
            this.AlreadyHaveAnAccountCommand = new Command(async () => await this.ExecuteAlreadyHaveAnAccountCommand());
            this.TermsAndConditionsCommand = new Command(async () => await this.ExecuteTermsAndConditionsCommand());
            this.PrivacyPolicyCommand = new Command(async () => await this.ExecutePrivacyPolicyCommand());
            this.OnPrivateCaseSelectedCommand = new Command(() => this.OnAvailableAsJurorForPrivateCaseChanged());
            this.OnPublicCaseSelectedCommand = new Command(() => this.OnAvailableAsJurorForPublicCaseChanged());
            this.SkipRegistrationCommand = new Command(() => this.OnSkipRegistrationExecuted());
            this.TermsAndConditionsChangedCommand = new Command(() => this.OnTermsAndCoditionaSelectionChanged());
            this.ShowPasswordIconTapped = new Command(() => OnShowPasswordTapped());
            this.ShowConfirmPasswordIconTapped = new Command(() => OnShowConfirmPasswordTapped());
            this.ShowPasswordIcon = "icn_eye_open";
            this.ShowConfirmPasswordIcon = "icn_eye_open";
        }

        /// <summary>
        /// Executes the register command.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task ExecuteRegisterCommand()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                IsBusy = true;
                IsLoading = true;

                // Validation runs after IsBusy is set, so a second tap while an alert is open is
                // ignored rather than queuing another registration.
                if (await this.ValidateSignUpFields())
                {
                    // The FCM token is copied onto the user right before the request so the server
                    // receives the latest stored token, not one captured at construction.
                    this.RegisterUser.FCMToken = Settings.FCMToken;

                    var signUpResponse = await _service.Register(this.RegisterUser);
                    // The analytics event, token save, photo upload, profile save and home
                    // navigation all happen only on success; a failed response only shows its
                    // message and leaves the screen open for edits.
                    if (signUpResponse.IsSuccess)
                    {
                        eventTracker = DependencyService.Get<IFirebaseAnalytics>();
                        eventTracker.SendEvent("Sign_Up");
                        // Save Token ...
                        JuryAppUtils.SaveTokenDetails(signUpResponse.Data);

                        // ...After successful registration, profile pic should be uploaded using following contract
                        if (await this.UpdateProfilePic())
                        {
                            // This mutates the same object saved below, so the image url must be
                            // set before SaveProfileDetails runs.
                            signUpResponse.Data.ImageDisplayUrl = this.ProfileImageUrl;
                        }

                        // ...Save profile details to settings
                        await JuryAppUtils.SaveProfileDetails(signUpResponse.Data);

                        // ...Display message
                        await Page.ShowAlert(AppResources.AppTitle, signUpResponse.Message);

                        // ...navigate to home page
                        Settings.IsFirstLogin = true;
                        // The start page is replaced rather than pushed, so the user cannot
                        // navigate back to the sign-up form.
                        Page.SetStartPage(PageEnum.Home);
                    }
                    else
                    {
                        await Page.ShowAlert(AppResources.AppTitle, signUpResponse.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including from the service or alerts, is logged and shown as an
                // unexpected error, and finally still clears the busy flags.
                Logger.Error("Ooops! Something went wrong while Processing ExecuteRegisterCommand. Exception: {0}", ex.ToString());
                await Page.ShowAlert(AppResources.AppTitle, AppResources.UnExpectedError);
            }
            finally
            {
                IsLoading = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// update profile pic.
        /// </summary>
        /// <returns>task.</returns>
        private async Task<bool> UpdateProfilePic()
        {
            try
            {
                // No photo chosen means no upload and a false result, which the caller treats the
                // same as a failed upload.
                if (this.ProfileImageStream != null)
                {
                    // Path.GetFileName returns null only for a null url, so a GUID name is used
                    // when no url is set; an empty url gives an empty name, not a GUID.
                    var randomFileName = Path.GetFileName(this.ProfileImageUrl) ?? Guid.NewGuid().ToString();

                    var response = await _service.UpdateProfilePic(this.ProfileImageStream, randomFileName);
                    if (response.IsSuccess)
                    {
                        // On success the local url is replaced by the server's, which may be null
                        // if the response carries no data.
                        this.ProfileImageUrl = response.Data?.ProfileImage;

                        return true;
                    }
                    else
                    {
                        await Page.ShowAlert(AppResources.AppTitle, response.Message);
                    }
                }
            }
            catch (Exception)
            {
                // Upload errors are shown here instead of being thrown, so registration continues
                // after them.
                await Page.ShowAlert(AppResources.AppTitle, AppResources.UnExpectedError);
            }

            return false;
        }

        /// <summary>
        /// Validates the sign up fields.
        /// </summary>
        /// <returns>Task.</returns>
        private async Task<bool> ValidateSignUpFields()
        {
            // Checks run in screen order and stop at the first failure, so the user fixes one
            // field at a time.
            if (string.IsNullOrWhiteSpace(this.RegisterUser.FirstName))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyFirstName);
                // The short delay lets the alert finish closing before focus moves, so the
                // keyboard is not dismissed by the closing dialog.
                await Task.Delay(200);
                // Focus actions are set by the view and may be null, hence the null-conditional
                // invoke on the UI thread.
                Device.BeginInvokeOnMainThread(() => this.FirstNameFocus?.Invoke());

                return false;
            }

            if (string.IsNullOrWhiteSpace(this.RegisterUser.LastName))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyLastName);
                await Task.Delay(200);
                Device.BeginInvokeOnMainThread(() => this.LastNameFocus?.Invoke());

                return false;
            }

            if (string.IsNullOrWhiteSpace(this.RegisterUser.UserName))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyUserName);
                await Task.Delay(200);
                Device.BeginInvokeOnMainThread(() => this.UserNameFocus?.Invoke());

                return false;
            }

            // The mask is stripped first so only the digits are counted; for example "12345-6789"
            // becomes 9 characters and passes, while "1234" fails.
            var zipCode = JuryAppUtils.ClearZipCodeMask(this.RegisterUser.Zip);
            // Zip is optional: an empty or whitespace value skips this check entirely.
            if (!string.IsNullOrWhiteSpace(this.RegisterUser.Zip) && zipCode.Length != 9 && zipCode.Length != 5)
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyValidZip);
                await Task.Delay(200);
                // Unlike the other checks, this invoke has no null-conditional, so a view that
                // never sets ZipCodeFocus throws here.
                Device.BeginInvokeOnMainThread(() => this.ZipCodeFocus.Invoke());

                return false;
            }

            if (string.IsNullOrWhiteSpace(this.RegisterUser.Phone) || !JuryAppUtils.IsValidPhoneNumber(this.RegisterUser.Phone))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyValidPhoneNumber);
                await Task.Delay(200);
                Device.BeginInvokeOnMainThread(() => this.MobilePhoneFocus?.Invoke());

                return false;
            }

            if (string.IsNullOrWhiteSpace(this.RegisterUser.Email))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyEmail);
                await Task.Delay(200);
                Device.BeginInvokeOnMainThread(() => this.EmailAddressFocus?.Invoke());

                return false;
            }

            if (!JuryAppUtils.IsValidEmail(this.RegisterUser.Email))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyValidEmail);
                await Task.Delay(200);
                Device.BeginInvokeOnMainThread(() => this.EmailAddressFocus?.Invoke());

                return false;
            }

            // Password checks apply only to normal sign-up; Facebook and Apple users register
            // without a password.
            if (this.IsNormalSignUp && string.IsNullOrWhiteSpace(this.RegisterUser.Password))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyPassword);
                await Task.Delay(200);
                Device.BeginInvokeOnMainThread(() => this.PasswordFocus?.Invoke());

                return false;
            }

            if (this.IsNormalSignUp && !JuryAppUtils.IsPasswordComplexitySatisfy(this.RegisterUser.Password))
            {
                // This check has no delay before moving focus, unlike the others.
                await Page.ShowAlert(AppResources.AppTitle, AppResources.PasswordComplexityErrorMessage);
                Device.BeginInvokeOnMainThread(() => this.PasswordFocus?.Invoke());
                return false;
            }

            if (this.IsNormalSignUp && string.IsNullOrWhiteSpace(this.RegisterUser.ConfirmPassword))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.EnterConfirmPassword);
                await Task.Delay(200);
                Device.BeginInvokeOnMainThread(() => this.ConfirmPasswordFocus?.Invoke());

                return false;
            }

            // An exact, case-sensitive string comparison.
            if (this.IsNormalSignUp && this.RegisterUser.Password != this.RegisterUser.ConfirmPassword)
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.PasswordAndConfirmPasswordShouldMatch);
                await Task.Delay(200);
                Device.BeginInvokeOnMainThread(() => this.ConfirmPasswordFocus?.Invoke());

                return false;
            }

            // Terms acceptance is checked last and moves no focus, since the checkbox has no focus
            // action.
            if (!this.RegisterUser.TermsAndUse)
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.AcceptTemsAndConditions);

                return false;
            }

            return true;
        }

        /// <summary>
        /// clicks the terms and conditions check box - on change.
        /// </summary>
        private void OnTermsAndCoditionaSelectionChanged()
        {
            // The checkbox command toggles rather than sets, so the stored value only stays in
            // sync if each tap fires the command exactly once.
            this.RegisterUser.TermsAndUse = !this.RegisterUser.TermsAndUse;
        }

        /// <summary>
        /// clicks the already registered link.
        /// </summary>
        /// <returns>task.</returns>
        private async Task ExecuteAlreadyHaveAnAccountCommand()
        {
            if (IsBusy)
            {
                return;
            }

            try
            {
                IsBusy = true;
                await Page.NavigateTo(PageEnum.Login);
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteAlreadyHaveAnAccountCommand. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// clicks the privacy policy link.
        /// </summary>
        /// <returns>task.</returns>
        private async Task ExecutePrivacyPolicyCommand()
        {
            // Same busy guard as the other commands, so only one navigation or alert runs at a
            // time.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.NotImplementedAlertMessage);
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecutePrivacyPolicyCommand. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// clicks the terms and conditions link.
        /// </summary>
        /// <returns>task.</returns>
        private async Task ExecuteTermsAndConditionsCommand()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // The two flags are passed on to Page.NavigateTo for the terms screen.
                await Page.NavigateTo(PageEnum.PrivacyAndTerms, false, true);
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
        /// On available as juror for private case changed.
        /// </summary>
        private void OnAvailableAsJurorForPrivateCaseChanged()
        {
            // Setting the wrapper property rather than RegisterUser directly raises change events
            // for the image and colours that depend on it.
            this.IsJurorForPrivateCase = !this.IsJurorForPrivateCase;
        }

        /// <summary>
        /// On available as juror for public case changed.
        /// </summary>
        private void OnAvailableAsJurorForPublicCaseChanged()
        {
            this.IsJurorForPublicCase = !this.IsJurorForPublicCase;
        }

        /// <summary>
        /// On skip registration execuited event will be triggered.
        /// </summary>
        private void OnSkipRegistrationExecuted()
        {
            // Navigation is fire-and-forget here, with no busy guard or exception handling.
            Page.NavigateTo(PageEnum.Home);
        }

        /// <summary>
        /// Set user details as per sign up type
        /// </summary>
        /// <param name="facebookProfileDetail">Facebook profile detail.</param>
        /// <param name="appleAccount">Apple Account.</param>
        private void SetUserDetailsAsPerSignUpType(FacebookProfileDetail facebookProfileDetail = null, AppleAccount appleAccount = null)
        {
            // Both constructors pass at most one of the two accounts, so Normal is chosen only
            // when the one passed is null; a Facebook profile wins over an Apple account if both
            // were ever supplied.
            if (facebookProfileDetail == null && appleAccount == null)
            {
                this.RegisterUser.SignUpType = SignUpType.Normal;
            }
            else
            {
                if (facebookProfileDetail != null)
                {
                    this.RegisterUser.SignUpType = SignUpType.Social;
                    this.RegisterUser.FirstName = facebookProfileDetail.FirstName;
                    this.RegisterUser.LastName = facebookProfileDetail.LastName;
                    this.RegisterUser.FacebookId = facebookProfileDetail.FacebookId;
                    this.RegisterUser.Email = facebookProfileDetail.Email;
                    this.RegisterUser.FacebookToken = facebookProfileDetail.FacebookToken;
                }
                else if (appleAccount != null)
                {
                    this.RegisterUser.SignUpType = SignUpType.Apple;
                    this.RegisterUser.FirstName = appleAccount.FirstName;
                    this.RegisterUser.LastName = appleAccount.LastName;
                    this.RegisterUser.AppleId = appleAccount.UserId;
                    this.RegisterUser.Email = appleAccount.Email;
                }
            }
        }

        /// <summary>
        /// Gets the on password tapped.
        /// </summary>
        private void OnShowPasswordTapped()
        {
            // The icon is chosen from the state before the toggle: hidden entry now shown shows
            // the closed eye. These names carry ".png" while InitailSetUp uses names without it.
            this.ShowPasswordIcon = IsShowPasswordEntry ? "icn_eye_closed.png" : "icn_eye_open.png";
            this.IsShowPasswordEntry = !IsShowPasswordEntry;
            // The icon property has no change notification of its own, so it must be raised by
            // hand after each change.
            OnPropertyChanged("ShowPasswordIcon");
            OnPropertyChanged("IsShowPasswordEntry");
        }

        /// <summary>
        /// Gets the on confirm password tapped.
        /// </summary>
        private void OnShowConfirmPasswordTapped()
        {
            this.ShowConfirmPasswordIcon = IsShowConfirmPassEntry ? "icn_eye_closed.png" : "icn_eye_open.png";
            this.IsShowConfirmPassEntry = !IsShowConfirmPassEntry;
            OnPropertyChanged("ShowConfirmPasswordIcon");
            OnPropertyChanged("IsShowConfirmPassEntry");
        }

        #endregion Private Methods
    }
}
