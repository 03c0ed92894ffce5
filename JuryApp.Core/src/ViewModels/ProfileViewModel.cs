/*
 * Backs a profile screen that shows the signed-in user's details and lets the user edit and save
 * them. The view model works on a copy of the stored user, so edits stay local until a save
 * succeeds, and leaving edit mode throws them away. Saving checks the required fields in a fixed
 * order, sends the profile, uploads any pending picture, stores the returned data and broadcasts
 * "ProfileUpdated". Header text, icons and colors are computed from the edit flag and the two
 * juror choices, and the setters of those inputs raise change notices for each dependent property.
 * The view supplies focus actions that validation calls to put the cursor on the field that
 * failed.
 */
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JuryApp.Core.ViewModels
{
	public class ProfileViewModel : BaseViewModel
	{
		private User _userData;
		private bool _isEditMode;
		private bool _isAddressVisible;

		public bool IsAddressVisible
        {
			get => _isAddressVisible;
			set => SetProperty(ref _isAddressVisible, value);
        }

		/// <summary>
		/// Picture bytes waiting to be uploaded. A non-null value means the next successful save
		/// also uploads a picture, and the value is cleared once that upload succeeds.
		/// </summary>
		public byte[] ProfileImageStream { get; set; }

		/// <summary>
		/// Only the file name part of this path is sent with the picture upload.
		/// </summary>
		public string LocalImageUrl { get; set; }

		/// <summary>
		/// The value lives on the UserData copy, so cancelling an edit restores it. The three
		/// properties computed from it cannot notify on their own, which is why the setter raises
		/// them.
		/// </summary>
		public bool IsJurorForPrivateCase
		{
			get => UserData.IsJurorForPrivateCase;
			set
			{
				UserData.IsJurorForPrivateCase = value;
				OnPropertyChanged(nameof(PrivateCaseRadioButtonImage));
				OnPropertyChanged(nameof(PrivateCaseBorderColor));
				OnPropertyChanged(nameof(PrivateCaseTextColor));
			}
		}

		public bool IsJurorForPublicCase
		{
			get => UserData.IsJurorForPublicCase;
			set
			{
				UserData.IsJurorForPublicCase = value;
				OnPropertyChanged(nameof(PublicCaseTextColor));
				OnPropertyChanged(nameof(PublicCaseRadioButtonImage));
				OnPropertyChanged(nameof(PublicCaseBorderColor));
			}
		}

		public string PrivateCaseRadioButtonImage => IsJurorForPrivateCase ? "btn_check_active" : "btn_check";
		public string PublicCaseRadioButtonImage => IsJurorForPublicCase ? "btn_check_active" : "btn_check";

		/// <summary>
		/// The colors are looked up by key on every read, so these keys must exist in the
		/// application's resources.
		/// </summary>
		public Color PrivateCaseBorderColor => IsJurorForPrivateCase
			? (Color)Application.Current.Resources["YellowBorderColor"]
			: (Color)Application.Current.Resources["BlueBorderColor"];

		public Color PublicCaseBorderColor => IsJurorForPublicCase
			? (Color)Application.Current.Resources["YellowBorderColor"]
			: (Color)Application.Current.Resources["BlueBorderColor"];

		public Color PrivateCaseTextColor => IsJurorForPrivateCase
			? (Color)Application.Current.Resources["YellowTextColor"]
			: (Color)Application.Current.Resources["BlueTextColor"];

		public Color PublicCaseTextColor => IsJurorForPublicCase
			? (Color)Application.Current.Resources["YellowTextColor"]
			: (Color)Application.Current.Resources["BlueTextColor"];

		public List<string> StatesList { get; set; }

		/// <summary>
		/// IsViewMode, IconMenuOrBack and HeaderText are computed from this flag, so each change
		/// must announce them as well.
		/// </summary>
		public bool IsEditMode
		{
			get => _isEditMode;
			set
			{
				SetProperty(ref _isEditMode, value);
				OnPropertyChanged(nameof(IsViewMode));
				OnPropertyChanged(nameof(IconMenuOrBack));
				OnPropertyChanged(nameof(HeaderText));
			}
		}

		public bool IsViewMode => !IsEditMode;
		public string IconMenuOrBack => IsViewMode ? "icn_menu" : "icn_back";
		public string HeaderText => IsViewMode ? "Profile" : "Edit Profile";

		/// <summary>
		/// When UserData is null this yields a single space, not an empty string.
		/// </summary>
		public string FullName => $"{UserData?.FirstName} {UserData?.LastName}";

		public string FullAddress
		{
			get
			{
				// The street line is followed by a newline, and city, state code and zip are each
				// followed by ", ". Reading this getter also updates IsAddressVisible as a side
				// effect.
				var fullAddress = string.IsNullOrWhiteSpace(UserData?.Address) ? "" : UserData?.Address + "\n";

				var visible = false;
				if(!string.IsNullOrWhiteSpace(UserData?.Address))
                {
					visible = true;
                }    
				if (!string.IsNullOrWhiteSpace(UserData?.City))
				{
					fullAddress += UserData?.City + ", ";
					visible = true;
				}

				if (!string.IsNullOrWhiteSpace(UserData?.StateCode))
				{
					fullAddress += UserData?.StateCode + ", ";
					visible = true;
				}

				if (!string.IsNullOrWhiteSpace(UserData?.Zip))
				{
					fullAddress += UserData?.Zip + ", ";
					visible = true;
				}

				IsAddressVisible = visible;
				OnPropertyChanged(nameof(IsAddressVisible));

				// When no part is set, fullAddress is still "", so nothing needs trimming.
				if (!visible)
				{
					return fullAddress;
				}

				// Every part that sets visible ends in either a newline or ", ", so cutting one or
				// two characters drops the trailing separator. Address "1 Main St" with City "Austin"
				// gives "1 Main St\nAustin, " and then "1 Main St\nAustin".
				return fullAddress.Substring(0, fullAddress.Length - (fullAddress.EndsWith("\n") ? 1 : 2));
			}
		}

		/// <summary>
		/// The setter is private. The value is replaced only from the stored user, once at
		/// construction and again when an edit is cancelled.
		/// </summary>
		public User UserData
		{
			get => _userData;
			private set => SetProperty(ref _userData, value);
		}

		/// <summary>
		/// This is also true when UserData is null, because a null SignUpType equals neither Social
		/// nor Apple.
		/// </summary>
		public bool IsNormalLogin => (UserData?.SignUpType != SignUpType.Social && UserData?.SignUpType != SignUpType.Apple);

		#region Actions

		/// <summary>
		/// The view assigns these callbacks. Each one is invoked with ?. so an unassigned callback
		/// is skipped.
		/// </summary>
		public Action OnBeforeExitProfileEditMode { get; set; }
		public Action MobilePhoneFocus { get; set; }
		public Action FirstNameFocus { get; set; }
		public Action LastNameFocus { get; set; }
		public Action PasswordFocus { get; set; }
		public Action ConfirmPasswordFocus { get; set; }
		public Action AddressFocus { get; set; }
		public Action UserNameFocus { get; set; }
		public Action CityFocus { get; set; }
		public Action StateFocus { get; set; }
		public Action ZipCodeFocus { get; set; }

		#endregion

		#region Icommands

		public ICommand ProfileEditCommand { get; set; }
		public ICommand ShowChangePasswordCommand { get; set; }
		public ICommand MenuOrBackButtonCommand { get; set; }
		public ICommand SaveCommand { get; set; }
		public ICommand OnPrivateCaseSelectedCommand { get; set; }
		public ICommand OnPublicCaseSelectedCommand { get; set; }

		#endregion

		#region Constructor
		/// <summary>
		/// The profile is loaded before the commands are created. The change-password command also
		/// uses the base class's CanExecuteCommand.
		/// </summary>
		public ProfileViewModel(IPage page) : base(page)
		{
			StatesList = JuryAppUtils.GetStatesList();
			InitProfile();
			ProfileEditCommand = new Command(() => ExecuteProfileEditCommandAsync());
			MenuOrBackButtonCommand = new Command(() => ExecuteMenuOrBackButtonCommand());
			SaveCommand = new Command(async () => await ExecuteSaveButtonCommand());
			OnPrivateCaseSelectedCommand = new Command(() => OnAvailableAsJurorForPrivateCaseChanged());
			OnPublicCaseSelectedCommand = new Command(() => OnAvailableAsJurorForPublicCaseChanged());
			ShowChangePasswordCommand = new Command(async () => await GoToChangePasswordScreen(), CanExecuteCommand);
		}

		async Task ExecuteSaveButtonCommand()
		{
			// A tap during a save in progress is ignored. The finally block calls
			// OnApiCallCompleted on every exit, including the early returns after failed
			// validation.
			if (IsBusy)
				return;
			try
			{
				IsBusy = true;

				if (string.IsNullOrWhiteSpace(UserData.FirstName))
				{
					await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyFirstName);
					// The focus change is posted to the main thread only after the alert has been
					// awaited.
					Device.BeginInvokeOnMainThread(() => FirstNameFocus?.Invoke());
					return;
				}

				if (string.IsNullOrWhiteSpace(UserData.LastName))
				{
					await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyLastName);
					Device.BeginInvokeOnMainThread(() => LastNameFocus?.Invoke());
					return;
				}

				if (string.IsNullOrWhiteSpace(UserData.UserName))
				{
					await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyUserName);
					Device.BeginInvokeOnMainThread(() => UserNameFocus?.Invoke());
					return;
				}

				// The phone must be non-blank and must also pass JuryAppUtils.IsValidPhoneNumber.
				if (string.IsNullOrWhiteSpace(UserData.Phone) || !JuryAppUtils.IsValidPhoneNumber(UserData.Phone))
				{
					await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyValidPhoneNumber);
					Device.BeginInvokeOnMainThread(() => MobilePhoneFocus?.Invoke());
					return;
				}

				OnBeforeApiCall(null);

				var response = await _service.UpdateProfileDetails(UserData);

				if (response.IsSuccess)
				{
					// The picture goes up only after the profile update succeeds. response.Data
					// predates that upload, so the new picture URL is copied onto it before it is
					// stored.
					if (await UpdateProfilePic())
					{
						response.Data.ImageDisplayUrl = UserData.ImageDisplayUrl;
					}

					// The server's returned data is stored rather than the local copy.
					await JuryAppUtils.SaveProfileDetails(response.Data);
					await Page.ShowAlert(AppResources.AppTitle, response.Message);
					MessagingCenter.Send(EventArgs.Empty, "ProfileUpdated");
					IsEditMode = false;
					OnViewModeChanged();
				}
				else
				{
					await Page.ShowAlert(AppResources.AppTitle, response.Message);
				}
			}
			catch (Exception ex)
			{
				Logger.Error("Ooops! Something went wrong while Processing ExecuteRegisterCommand. Exception: {0}", ex.ToString());
				await Page.ShowAlert(AppResources.AppTitle, AppResources.UnExpectedError);
			}
			finally
			{
				OnApiCallCompleted();
			}
		}

		/// <summary>
		/// Returns true only when a picture was pending and its upload succeeded. It returns false
		/// when nothing is pending, when the upload fails (after an alert) or when it throws. A
		/// failed upload keeps ProfileImageStream, so the next save tries again, and it does not
		/// undo the profile update.
		/// </summary>
		async Task<bool> UpdateProfilePic()
		{
			try
			{
				if (ProfileImageStream != null)
				{
					var response = await _service.UpdateProfilePic(ProfileImageStream, Path.GetFileName(LocalImageUrl));
					if (response.IsSuccess)
					{
						ProfileImageStream = null;
						UserData.ImageDisplayUrl = response.Data?.ProfileImage;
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
				await Page.ShowAlert(AppResources.AppTitle, AppResources.UnExpectedError);
			}
			return false;
		}

		/// <summary>
		/// In view mode the button opens the menu through the "MenuDrawerClick" message. In edit
		/// mode it runs the exit callback first, then reloads UserData from the stored user, which
		/// drops any unsaved edits.
		/// </summary>
		void ExecuteMenuOrBackButtonCommand()
		{
			if (IsViewMode)
			{
				MessagingCenter.Send(EventArgs.Empty, "MenuDrawerClick");
			}
			else
			{
				OnBeforeExitProfileEditMode?.Invoke();
				IsEditMode = false;
				UserData = GetUserProfileData();
				OnViewModeChanged();
			}
		}

		/// <summary>
		/// Reading FullAddress through its notice also recomputes IsAddressVisible.
		/// </summary>
		void OnViewModeChanged()
		{
			OnPropertyChanged(nameof(UserData));
			OnPropertyChanged(nameof(FullAddress));
			OnPropertyChanged(nameof(FullName));
		}

		void ExecuteProfileEditCommandAsync()
		{
			IsEditMode = true;
		}

		private void InitProfile()
		{
			UserData = GetUserProfileData();
			OnPropertyChanged(nameof(FullAddress));
		}

		/// <summary>
		/// A JSON round trip builds a separate User object, so edits never reach
		/// JuryAppSettings.SharedInstance.LogedInUser until a save stores new data. A null stored
		/// user serializes to "null" and comes back as null.
		/// </summary>
		private User GetUserProfileData()
		{
			return JsonConvert.DeserializeObject<User>(JsonConvert.SerializeObject(JuryAppSettings.SharedInstance.LogedInUser));
		}

		/// <summary>
		/// The two juror choices toggle independently of each other, like checkboxes rather than a
		/// radio pair.
		/// </summary>
		void OnAvailableAsJurorForPrivateCaseChanged()
		{
			IsJurorForPrivateCase = !IsJurorForPrivateCase;
		}

		void OnAvailableAsJurorForPublicCaseChanged()
		{
			IsJurorForPublicCase = !IsJurorForPublicCase;
		}

		/// <summary>
		/// IsBusy stays true while the navigation is awaited.
		/// </summary>
		async Task GoToChangePasswordScreen()
		{
			IsBusy = true;
			await Page.NavigateTo(PageEnum.ChangePassword, null);
			IsBusy = false;
		}

		#endregion
	}
}
