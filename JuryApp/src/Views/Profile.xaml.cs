/*
 * Code-behind for a profile page that binds to a ProfileViewModel, lets the view model move focus
 * between input fields, and lets the user replace the profile picture while in edit mode. For a
 * new picture, an action sheet offers camera or gallery, permissions are checked and requested,
 * the chosen file is read into a byte array and passed to a modal CropView. CropView's callbacks
 * then either load App.CroppedImage into the view model and the image control, or discard the
 * choice. _mediaFile holds the pending file until a callback or a failure clears it. While
 * editing, the hardware back button runs the view model's command instead of leaving the page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FFImageLoading.Forms;
using JuryApp.Core.Interfaces;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Permission = Plugin.Permissions.Abstractions.Permission;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
using StackOrientation = Xamarin.Forms.StackOrientation;

namespace JuryApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profile : BaseView
    {
        /// <summary>
        /// Created with this page and used as the binding context, so bindings and the code here
        /// share one instance.
        /// </summary>
        private readonly ProfileViewModel _profileViewModel;
        /// <summary>
        /// File returned by the camera or gallery, kept only until a crop callback or a caught
        /// exception sets it back to null.
        /// </summary>
        private MediaFile _mediaFile;
        /// <summary>
        /// Set by Entry_Focused so that OnAppearing and the edit-mode exit can unfocus whichever
        /// entry last had focus.
        /// </summary>
        private Entry _lastFocusedEntry;

        public Profile()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _profileViewModel = new ProfileViewModel(this);
            BindingContext = this._profileViewModel;
            InitializeActions();
            // Subscribed once, after the focus actions are wired.
            _profileViewModel.OnBeforeExitProfileEditMode += OnBeforeExitProfileEditMode;
        }

        /// <summary>
        /// Binds each focus action to its control, so the view model can move focus without holding
        /// references to the controls.
        /// </summary>
        private void InitializeActions()
        {
            _profileViewModel.FirstNameFocus += () => { FirstNameEntry.Focus(); };
            _profileViewModel.LastNameFocus += () => { LastNameEntry.Focus(); };
            _profileViewModel.MobilePhoneFocus += () => { PhoneEntry.Focus(); };
            _profileViewModel.CityFocus += () => { CityEntry.Focus(); };
            _profileViewModel.ZipCodeFocus += () => { ZipcodeEntry.Focus(); };
            _profileViewModel.UserNameFocus += () => { UserNameEntry.Focus(); };
            _profileViewModel.AddressFocus += () => { AddressEditor.Focus(); };
        }
        
        /// <summary>
        /// Runs before the view model leaves edit mode. If an image stream is set, the displayed
        /// picture is reset to UserData.ImageDisplayUrl; a null or whitespace URL clears the image.
        /// ProfileImageStream itself is left unchanged here.
        /// </summary>
        private void OnBeforeExitProfileEditMode()
        {
            _lastFocusedEntry?.Unfocus();
            if (_profileViewModel.ProfileImageStream != null)
            {
                if (!string.IsNullOrWhiteSpace(_profileViewModel.UserData?.ImageDisplayUrl))
                {
                    ProfileImage.Source = ImageSource.FromUri(new Uri(_profileViewModel.UserData.ImageDisplayUrl));
                }
                else
                {
                    ProfileImage.Source = null;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Unfocuses the last entry when the page shows again.
            _lastFocusedEntry?.Unfocus();
        }

        /// <summary>
        /// Ignored outside edit mode. Because this is an async void event handler, any exception is
        /// caught below, which also clears the loading flag and the pending file.
        /// </summary>
        public async void Handle_ImagePicker(object sender, EventArgs e)
        {
            if (!_profileViewModel.IsEditMode)
            {
                return;
            }
            try
            {
                // The user's choice is identified by comparing the returned button text with the
                // localized strings.
                var response = await ShowActionSheet(AppResources.AddPhoto, AppResources.Cancel, null, new[] { AppResources.TakePhoto, AppResources.ChooseGallery });
                if (response == AppResources.TakePhoto)
                {
                    var camStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);

                    if (camStatus != PermissionStatus.Granted)
                    {
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] {Permission.Camera});
                        camStatus = results[Permission.Camera];

                        // Only Denied leads to the settings prompt; any other non-granted status
                        // continues to the camera checks.
                        if (camStatus == PermissionStatus.Denied)
                        {
                            var settingsButton = AppResources.Settings;
                            var laterButton = AppResources.MaybeLater;
                            // On iOS there is no return after the settings prompt, so execution
                            // continues to the camera availability check; the Android branch
                            // returns.
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                var openSettings = await Application.Current.MainPage.DisplayAlert(AppResources.CamaraPermission,AppResources.CamaraPermissionMessage,settingsButton,laterButton);
                                if (openSettings)
                                {
                                    await Launcher.OpenAsync(new Uri("app-settings:"));
                                }
                            }
                            else
                            {
                                // If there is no MainPage, no alert is shown and the method simply
                                // returns.
                                var settingsAlert = Application.Current?.MainPage?.DisplayAlert(AppResources.CamaraPermission,AppResources.CamaraPermissionMessage, settingsButton,laterButton);
                                if (settingsAlert != null && await settingsAlert) CrossPermissions.Current.OpenAppSettings();
                                return;
                            }
                        }
                    }
                    // Initialize is awaited before reading the availability flags.
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        await ShowAlert(AppResources.CamaraPermission, AppResources.CameraNotAvailable);
                        return;
                    }

                    // The loading flag is set before capture and is cleared on a null result,
                    // after the crop modal is pushed, or in the catch block.
                    _profileViewModel.IsLoading = true;
                    _mediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "temp",
                        Name = "test.jpg",
                        SaveMetaData = false,
                    });
                }
                else if (response == AppResources.ChooseGallery)
                {
                    var statusGalleryPermission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
                    // Denied goes straight to the settings offer and stops; any other non-granted
                    // status is requested below.
                    if (statusGalleryPermission == PermissionStatus.Denied)
                    {
                        var settingsButton = AppResources.Settings;
                        var laterButton = AppResources.MaybeLater;
                        var settingsAlert = Application.Current?.MainPage?.DisplayAlert(AppResources.GalleryPermission,AppResources.GalleryPermissionMessage,settingsButton,laterButton);
                        if (settingsAlert != null && await settingsAlert) CrossPermissions.Current.OpenAppSettings();
                        return;
                    }

                    if (statusGalleryPermission != PermissionStatus.Granted)
                    {
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Photos))
                        {
                            await ShowAlert(AppResources.GalleryPermission, AppResources.GalleryPermission);
                        }

                        //Unknown permission, request it
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] {Permission.Photos});
                        // If the result has no Photos entry, the status check is skipped and the
                        // picker is still tried.
                        if (results.ContainsKey(Permission.Photos))
                        {
                            statusGalleryPermission = results[Permission.Photos];

                            if (statusGalleryPermission != PermissionStatus.Granted)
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

                    _profileViewModel.IsLoading = true;
                    _mediaFile = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                    {
                        SaveMetaData = false
                    });
                }
                
                // Null when the sheet was cancelled or the camera or picker returned no file.
                if (_mediaFile is null)
                {
                    _profileViewModel.IsLoading = false;
                    return;
                }
                // The whole file is copied into memory so CropView receives raw bytes together
                // with the refresh and cancel callbacks.
                var ms = new MemoryStream();
                using (var stream = _mediaFile.GetStream())
                    stream.CopyTo(ms);
                await PushModalAsync(new CropView(ms.ToArray(), 100, 100, CropRefreshCallback, CancelCallBack));
                // Cleared as soon as the modal is pushed, not when cropping finishes.
                _profileViewModel.IsLoading = false;
            }
            catch (Exception)
            {
                _profileViewModel.IsLoading = false;
                _mediaFile = null;
            }
        }
        
        /// <summary>
        /// Called from CropView. It reads the shared App.CroppedImage bytes and
        /// App.CroppedImageName, and sets nothing if no image was stored.
        /// </summary>
        private void CropRefreshCallback()
        {
            try
            {
                if (App.CroppedImage != null)
                {
                    _profileViewModel.ProfileImageStream = new MemoryStream(App.CroppedImage).ToArray();
                    var splitValues = App.CroppedImageName.Split('/');
                    // Keeps only the last path segment; for example, "a/b/photo.jpg" becomes
                    // "photo.jpg".
                    _profileViewModel.LocalImageUrl = splitValues[splitValues.Length - 1];
                    // The factory builds a fresh stream on each call, so the image source can be
                    // read more than once.
                    ProfileImage.Source = ImageSource.FromStream(() => new MemoryStream(App.CroppedImage));
                }
            }
            catch (Exception)
            {
                _mediaFile = null;
            }
            finally
            {
                // The pending file is cleared on every path through the callback.
                _mediaFile = null;
            }
        }
        
        private void CancelCallBack()
        {
            _mediaFile = null;
        }

        private void MobileEntryFocused(object sender, EventArgs e)
        {
            // Scrolls the phone entry to the middle of the view when it gets focus.
            mainScrollView.ScrollToAsync(PhoneEntry,ScrollToPosition.Center,true);
        }

        private void BackButton_Tapped(object sender, EventArgs e)
        {
            PopPage();
        }

        private void StatesListDownArrowTapped(object sender, EventArgs e)
        {
            // Tapping the arrow opens the state picker by focusing it.
            PickerStates.Focus();
        }

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            // The cast assumes this handler is attached only to Entry controls.
            _lastFocusedEntry = (Entry) sender;
        }

        protected override bool OnBackButtonPressed()
        {
            if (_profileViewModel.IsEditMode)
            {
                _profileViewModel.MenuOrBackButtonCommand.Execute(null);
                // Returning true consumes the back press, so the page stays while the command
                // handles leaving edit mode.
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
