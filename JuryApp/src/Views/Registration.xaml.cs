/*
 * Drives a registration page: it binds a RegistrationViewModel, lets that view model move keyboard
 * focus between fields by raising focus events, and shows or hides the state picker placeholder.
 * The profile photo flow goes from an action sheet, through camera or gallery permission checks,
 * to a capture or pick with the media plugin, and then to a modal CropView. The crop callback
 * loads App.CroppedImage into the view model and the ProfileImage control. _mediaFile links these
 * steps: capture or pick sets it, applying the image reads its path, and a crop callback or any
 * failure sets it back to null.
 */
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JuryApp.Core.Models;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.IO;
using Plugin.Media;
using Plugin.Media.Abstractions;
using JuryApp.Controls;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Registration : BaseView
    {
        RegistrationViewModel _registrationViewModel;
        /// <summary>
        /// Holds the last captured or picked photo only until cropping finishes or is cancelled, so
        /// its Path is available when the cropped image is applied.
        /// </summary>
        MediaFile _mediaFile;

        /// <summary>
        /// The view model must exist before InitializeActions subscribes to its events. A supplied
        /// Facebook picture is shown straight away, and ProfileImageUrl stays null because no
        /// _mediaFile exists yet.
        /// </summary>
        public Registration(FacebookProfileDetail facebookProfileDetail)
        {
            InitializeComponent();

            _registrationViewModel = new RegistrationViewModel(this, facebookProfileDetail);

            BindingContext = _registrationViewModel;

            InitializeActions();
            if (facebookProfileDetail?.FacebookProfilePicData != null)
            {
                SetProfileImageFromImageData(facebookProfileDetail.FacebookProfilePicData);
            }
        }

        /// <summary>
        /// Does the same setup for an Apple account but sets no initial profile picture.
        /// </summary>
        public Registration(AppleAccount appleAccount)
        {
            InitializeComponent();

            _registrationViewModel = new RegistrationViewModel(this, appleAccount);

            BindingContext = _registrationViewModel;

            InitializeActions();

        }

        /// <summary>
        /// Maps each view-model focus event to its matching control, so the view model can move
        /// focus without holding references to the entries.
        /// </summary>
        void InitializeActions()
        {
            _registrationViewModel.FirstNameFocus += () => { FirstNameEntry.Focus(); };
            _registrationViewModel.LastNameFocus += () => { LastNameEntry.Focus(); };
            _registrationViewModel.EmailAddressFocus += () => { EmailEntry.Focus(); };
            _registrationViewModel.MobilePhoneFocus += () => { PhoneEntry.Focus(); };
            _registrationViewModel.PasswordFocus += () => { PasswordEntry.Focus(); };
            _registrationViewModel.ConfirmPasswordFocus += () => { ConfirmPasswordEntry.Focus(); };
			_registrationViewModel.CityFocus += () => { CityEntry.Focus(); };
            _registrationViewModel.ZipCodeFocus += () => { ZipcodeEntry.Focus(); };
            _registrationViewModel.UserNameFocus += () => { UserNameEntry.Focus(); };
            _registrationViewModel.AddressFocus += () => { AddressEditor.Focus(); };
        }

        void PickerStatesFocused(object sender, EventArgs e)
        {
            StatePlaceholderLabel.IsVisible = false;
        }

        void PickerStatesUnfocused(object sender, EventArgs e)
        {
            // A SelectedIndex of -1 means no state is chosen, and only then does the placeholder
            // reappear. Focus moves to the zip code entry whether or not a state was picked.
            if (PickerStates.SelectedIndex == -1)
            {
                StatePlaceholderLabel.IsVisible = true;
            }

            ZipcodeEntry.Focus();
        }

        /// <summary>
        /// Tapping the arrow opens the picker just as focusing it does, and hides the placeholder
        /// first.
        /// </summary>
        void StatesListDownArrowTapped(object sender, EventArgs e)
        {
            StatePlaceholderLabel.IsVisible = false;
            PickerStates.Focus();
        }

        public async void Handle_ImagePicker(object sender, EventArgs e)
        {
            try
            {
                // The sheet returns the text of the tapped button, so the branches compare it with
                // the same resource strings. Cancel matches neither branch and goes straight to
                // the _mediaFile check below.
                var actionResult = await ShowActionSheet(AppResources.AddPhoto, AppResources.Cancel, null, AppResources.TakePhoto, AppResources.ChooseGallery);

                if (actionResult == AppResources.TakePhoto)
                {

                    var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);

                    if (cameraStatus != PermissionStatus.Granted)
                    {
                        // The status from this request replaces the checked one, and a Denied
                        // result offers the user a way into the app settings.
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera });
                        cameraStatus = results[Permission.Camera];

                        if (cameraStatus == PermissionStatus.Denied)
                        {
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                if (await Application.Current.MainPage.DisplayAlert(AppResources.CamaraPermission, AppResources.CamaraPermissionMessage, AppResources.Settings, AppResources.MaybeLater))
                                {
                                    // The app-settings: URI opens this app's own page in the iOS
                                    // Settings app.
                                    await Xamarin.Essentials.Launcher.OpenAsync(new Uri("app-settings:"));
                                }
                            }
                            else
                            {
                                // MainPage may be null here. The alert task is awaited only when
                                // it was created, and a missing alert is treated like declining.
                                var settingsAlert = Application.Current?.MainPage?.DisplayAlert(AppResources.CamaraPermission, AppResources.CamaraPermissionMessage, AppResources.Settings, AppResources.MaybeLater);
                                if (settingsAlert != null && await settingsAlert)
                                {
                                    CrossPermissions.Current.OpenAppSettings();
                                }
                                return;
                            }
                        }
                    }

                    // Initialize has to finish before the camera availability flags below are
                    // read.
                    await CrossMedia.Current.Initialize();

                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        await ShowAlert(AppResources.CamaraPermission, AppResources.CameraNotAvailable);
                        return;
                    }

                    // Loading is switched on only just before the camera opens. Every later exit
                    // clears it: the null-file check, the line after the crop push, and the catch.
                    _registrationViewModel.IsLoading = true;

                    _mediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "temp",
                        Name = "test.jpg",
                        SaveMetaData = false,

                    });
                }
                else if (actionResult == AppResources.ChooseGallery)
                {
                    var galleryStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);

                    // If the first check returns Denied, the code does not ask again and only
                    // offers the settings page.
                    if (galleryStatus == PermissionStatus.Denied)
                    {
                        var settingsAlert = Application.Current?.MainPage?.DisplayAlert(AppResources.GalleryPermission, AppResources.GalleryPermissionMessage, AppResources.Settings, AppResources.MaybeLater);
                        if (settingsAlert != null && await settingsAlert)
                        {
                            CrossPermissions.Current.OpenAppSettings();
                        }
                        return;
                    }

                    if (galleryStatus != PermissionStatus.Granted)
                    {
                        // The rationale alert appears before the system prompt only when the
                        // platform says one should be shown.
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Photos))
                        {
                            await ShowAlert(AppResources.GalleryPermission, AppResources.GalleryPermissionMessage);
                        }

                        var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Photos });
                        // A returned Photos status other than Granted shows the denial alert and
                        // ends the flow.
                        if (results.ContainsKey(Permission.Photos))
                        {
                            galleryStatus = results[Permission.Photos];

                            if (galleryStatus != PermissionStatus.Granted)
                            {
                                await ShowAlert(AppResources.GalleryPermission, AppResources.GalleryDenied);
                                return;
                            }
                        }
                    }

                    await CrossMedia.Current.Initialize();

                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await ShowAlert(AppResources.GalleryPermission, AppResources.GalleryNotSupported);
                        return;
                    }

                    _registrationViewModel.IsLoading = true;

                    _mediaFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
                    {
                        SaveMetaData = false,
                    });
                }

                // A null file ends the flow with loading cleared and no crop screen opened.
                if (_mediaFile == null)
                {
                    _registrationViewModel.IsLoading = false;
                    return;
                }

                // Copies the photo into memory so CropView gets a plain byte array. The file
                // stream is disposed as soon as the copy is done.
                MemoryStream ms = new MemoryStream();

                using (var stream = _mediaFile.GetStream())
                    stream.CopyTo(ms);

                // Loading clears once the modal is pushed, not when cropping ends. The result
                // comes back through CropRefreshCallback or CancelCallBack.
                await PushModalAsync(new CropView(ms.ToArray(), 100, 100, CropRefreshCallback, CancelCallBack));

                _registrationViewModel.IsLoading = false;

            }
            catch (Exception)
            {
                // Any failure in permissions, capture, copying or navigation is swallowed here.
                // Loading is cleared and the pending file is dropped without showing a message.
                _registrationViewModel.IsLoading = false;
                _mediaFile = null;
            }
        }

        /// <summary>
        /// Reads the cropped bytes from App.CroppedImage rather than taking a parameter. The
        /// finally block clears _mediaFile only after SetProfileImageFromImageData has read its
        /// Path, and it does so even if applying the image throws.
        /// </summary>
        void CropRefreshCallback()
        {
            try
            {
                SetProfileImageFromImageData(App.CroppedImage);
            }
            catch (Exception)
            {

            }
            finally
            {
                _mediaFile = null;
            }

        }

        void SetProfileImageFromImageData(byte[] croppedImage)
        {
            // Null data leaves both the shown image and the view model unchanged.
            if (croppedImage != null)
            {

                // Wrapping the bytes and calling ToArray gives the view model its own copy of the
                // image bytes.
                _registrationViewModel.ProfileImageStream = new MemoryStream(croppedImage).ToArray();

                // The path is null for the Facebook picture, because no file has been captured or
                // picked at that point.
                _registrationViewModel.ProfileImageUrl = _mediaFile?.Path;

                // The factory creates a new stream on each call, so the image source can be loaded
                // again from the same bytes.
                ProfileImage.Source = ImageSource.FromStream(() =>
                {
                    return new MemoryStream(croppedImage);
                });
            }
        }

        void CancelCallBack()
        {
            // Cancelling only drops the pending file, and any profile image already shown stays.
            _mediaFile = null;
        }

      

        private void MobileEntryFocused(object sender, EventArgs e)
        {
            // Scrolls so that the focused phone entry sits in the middle of the scroll view.
            mainScrollView.ScrollToAsync(PhoneEntry, ScrollToPosition.Center, true);
        }

        private void PasswordEntryFocused(object sender, EventArgs e)
        {
            // Does the same centring for the password entry.
            mainScrollView.ScrollToAsync(PasswordEntry, ScrollToPosition.Center, true);
        }

        void BackButton_Tapped(object sender, System.EventArgs e)
        {
            PopPage();
        }
    }
}
