/*
 * Serves as the shared base for view models. It raises property-change notifications for bindings
 * and drives a common loading and message overlay. OnBeforeApiCall and OnApiCallCompleted bracket
 * a request: the first sets IsLoading and IsBusy, clears any old retry action and shows the
 * overlay text only when a message is passed, and the second clears the two flags. DisplayError
 * keeps an optional retry action that RetryButtonCommand runs later. The IPage abstraction handles
 * alerts, navigation and logout, and the commands with a !IsBusy check refuse to run while IsBusy
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JuryApp.Core.Common;
using JuryApp.Core.Services;
using Xamarin.Forms;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Helpers;

namespace JuryApp.Core.ViewModels
{
	public class BaseViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The constructor sets all three: the data store from SQLiteDataStore.GetInstance, a new
		/// service object, and the page used for alerts and navigation.
		/// </summary>
		protected IDataStore _dataStore;
		protected IJuryAppService _service;
		protected IPage Page;

		#region Properties

		private bool _isBusy;
		private bool _isLoading;
		private bool _showUserMessage;
		private bool _isRefresh;
		private bool _isRetryRequired;
		private String _userMessage;
		private Action _retryAction;
		private Command _notImplementedCommand;
		private Command _backCommand;
		private Command _logOutCommand;
		private Command _sessionExpireCommand;
		private int notificationcCount;

		public static bool IsAndroid
		{
			get { return Device.RuntimePlatform == "Android"; }
		}

		public int NotificationcCount
		{
			get { return notificationcCount; }
			set { SetProperty(ref notificationcCount, value); }
		}

		private bool noDataLabelVisible;
		public bool NoDataLabelVisible
		{
			get { return noDataLabelVisible; }
			set { SetProperty(ref noDataLabelVisible, value); }
		}

		private bool isInitialLoading;
		public bool IsInitialLoading
		{
			get { return isInitialLoading; }
			set { SetProperty(ref isInitialLoading, value); }
		}

		public Color TopBgColor
		{
			get
			{
				return Color.FromHex("#279ef7");
			}
		}

		private string _title = string.Empty;
		public string Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value); }
		}

		public bool IsBusy
		{
			get { return _isBusy; }
			set { SetProperty(ref _isBusy, value); }
		}

		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				SetProperty(ref _isLoading, value);
				// ShowProgressView and ProgressViewInputTransparent are computed from IsLoading
				// and have no setters, so they must be announced here or bindings would keep stale
				// values.
				OnPropertyChanged("ShowProgressView");
				OnPropertyChanged("ProgressViewInputTransparent");
			}
		}

		public bool ProgressViewInputTransparent
		{
			// Touches pass through the overlay only when nothing is loading and no retry is
			// offered. For example, IsLoading false with IsRetryRequired true gives false, so the
			// retry overlay blocks the page beneath it.
			get { return ((!IsLoading) && (!IsRetryRequired)); }
		}

		public Color ProgressViewBackground
		{
			// Only the retry state paints the overlay with the PageBackgroundColor application
			// resource; otherwise the overlay is see-through.
			get { return IsRetryRequired ? (Color)Application.Current.Resources["PageBackgroundColor"] : Color.Transparent; }
		}

		public bool ShowUserMessage
		{
			get { return _showUserMessage; }
			set
			{
				SetProperty(ref _showUserMessage, value);
				// ShowProgressView also depends on this flag, so its change is raised as well.
				OnPropertyChanged("ShowProgressView");
			}
		}

		public bool ShowProgressView
		{
			// True while loading or while a message is shown, so an error message keeps the
			// overlay visible after OnApiCallCompleted clears IsLoading.
			get { return (IsLoading || ShowUserMessage); }
		}

		public bool IsRefresh
		{
			get { return _isRefresh; }
			set { SetProperty(ref _isRefresh, value); }
		}

		private int _loadMoreItemThreshold = 1;

		public int LoadMoreItemThreshold
		{
			get { return _loadMoreItemThreshold; }
			set { SetProperty(ref _loadMoreItemThreshold, value); }
		}

		public bool IsRetryRequired
		{
			get { return _isRetryRequired; }
			set
			{
				// Both dependent overlay properties read IsRetryRequired, so each is re-announced
				// after the value changes.
				SetProperty(ref _isRetryRequired, value);
				OnPropertyChanged("ProgressViewInputTransparent");
				OnPropertyChanged("ProgressViewBackground");
			}
		}

		public string UserMessage
		{
			get { return _userMessage; }
			set { SetProperty(ref _userMessage, value); }
		}

		public Command NotImplementedCommand
		{
			get
			{
				// Created once and then reused, so the ChangeCanExecute calls in
				// ExecuteNotImplementedCommand reach the same instance that the view is bound to.
				return _notImplementedCommand
					?? (_notImplementedCommand = new Command(ExecuteNotImplementedCommand, () => { return !IsBusy; }));
			}
		}

		/// <summary>
		/// The constructor assigns a command that runs whatever action DisplayError last stored.
		/// </summary>
		public Command RetryButtonCommand { get; set; }

		public Command BackCommand
		{
			get
			{
				// Pops the current page through IPage; it cannot execute while IsBusy is true.
				return _backCommand
					?? (_backCommand = new Command(async () => await Page.PopPage(), () => { return !IsBusy; }));
			}
		}

		public static bool IsTablet
		{
			get { return (Device.Idiom == TargetIdiom.Tablet); }
		}

		public Command LogOutCommand
		{
			get
			{
				return _logOutCommand ??
					(_logOutCommand =
						new Command(async () => await ExecuteLogOutCommand(),
							() => { return !IsBusy; }));
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Base constructor of BaseViewModel
		/// </summary>
		/// <param name="page">An abstraction of Page which contains some common methods to perform Navigation and other page based opereation. We will use IPage interface to handle page specific operations. We will implement IPage interfce in Page/Screen also known as concrete implementation of the Interface.</param>
		public BaseViewModel(IPage page)
		{
			// Starts true and is cleared by OnViewDisappearing, so derived view models can do
			// one-time work on the first appearance only.
			IsFirstViewAppearing = true;
			Page = page;
			_dataStore = SQLiteDataStore.GetInstance();
			_service = new JuryAppService();
			// Invokes the stored retry action, if any. With no action stored, a tap does nothing.
			this.RetryButtonCommand = new Command(
			() =>
			{
				if (_retryAction != null)
					_retryAction();
			}, CanExecuteCommand);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns false and raises nothing when the default equality comparer finds the values
		/// equal. Otherwise it stores the value, runs onChanged, then notifies under the caller's
		/// property name. For example, setting Title to its current string returns false and raises
		/// no event.
		/// </summary>
		public bool SetProperty<T>(ref T backingStore, T value,
									[CallerMemberName]string propertyName = "",
									Action onChanged = null)
		{
			if (EqualityComparer<T>.Default.Equals(backingStore, value))
				return false;

			backingStore = value;

			if (onChanged != null)
				onChanged();
			OnPropertyChanged(propertyName);
			return true;
		}

		#region INotifyPropertyChanged implementation

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string propertyName)
		{
			// With no subscribers attached, there is nothing to notify.
			if (PropertyChanged == null)
				return;

			PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		#endregion

		protected async Task ShowNotImplemented()
		{
			await Page.ShowAlert(AppResources.AppTitle, AppResources.NotImplementedAlertMessage);
		}

		/// <summary>
		/// Hides the refresh.
		/// </summary>
		protected void HideRefresh()
		{
			// Clears the pull-to-refresh flag about 400 ms later, on the UI thread that the
			// bound list's refreshing state needs.
			Task.Run(async () =>
			{
				await Task.Delay(400);
				Device.BeginInvokeOnMainThread(() => IsRefresh = false);
			});
		}

		/// <summary>
		/// This is async void, so the try/catch is the only place its exceptions are handled.
		/// </summary>
		private async void ExecuteNotImplementedCommand()
		{
			// Re-entry guard: setting IsBusy and calling ChangeCanExecute disables the bound
			// control while the alert is open.
			if (IsBusy)
				return;
			IsBusy = true;
			NotImplementedCommand.ChangeCanExecute();
			try
			{
				await ShowNotImplemented();
			}
			catch (Exception ex)
			{
				Logger.Error("Ooops! Something went wrong while perform requested action ExecuteNotImplementedCommand. Exception: {0}", ex);
			}
			finally
			{
				IsBusy = false;
				NotImplementedCommand.ChangeCanExecute();
			}
		}

		protected async Task ExecuteLogOutCommand()
		{
			if (IsBusy)
				return;
			IsBusy = true;
			LogOutCommand.ChangeCanExecute();
			try
			{
				// If the user declines, nothing else happens and only the busy state is reset.
				var isLogoutConfirmed = await Page.ShowConfirmAlert(AppResources.AppTitle, AppResources.LogoutAlert);

				if (isLogoutConfirmed)
				{
					// Stored login details are cleared first, then the start page is switched to
					// Login on the main thread.
					await JuryAppUtils.ClearLogInDetails();
					Device.BeginInvokeOnMainThread(() =>
					{
						Page.SetStartPage(PageEnum.Login);
					});
				}
				LogOutCommand.ChangeCanExecute();
			}
			catch (Exception ex)
			{
				Logger.Error("Ooops! Something went wrong while perform requested action ExecuteLogOutCommand. Exception: {0}", ex);
			}
			finally
			{
				// Runs on success, decline or exception, so the command never stays disabled.
				IsBusy = false;
				LogOutCommand.ChangeCanExecute();
			}
		}


		public bool IsFirstViewAppearing { get; set; }

		/// <summary>
		/// Called from view when view is going to appear on screen.
		/// </summary>
		public virtual void OnViewAppearing()
		{
		}

		/// <summary>
		/// Called from view when view is going to disappear from screen.
		/// </summary>
		public virtual void OnViewDisappearing()
		{
			// After the first disappearance, later appearances are no longer treated as the first.
			IsFirstViewAppearing = false;
		}

		/// <summary>
		/// Called from view when view is pushed
		/// </summary>
		public virtual void OnPageLoad()
		{

		}
		/// <summary>
		/// Called on viewAppearing in async manner
		/// </summary>
		public virtual void OnViewAppearingAsync()
		{

		}
		#region UtilityMethods
		/// <summary>
		/// Displays the user message.
		/// </summary>
		/// <param name="message">Message.</param>
		public void DisplayUserMessage(string message)
		{
			// Setting ShowUserMessage also makes ShowProgressView true.
			ShowUserMessage = true;
			UserMessage = message;
		}

		/// <summary>
		/// Displays the error.
		/// </summary>
		/// <param name="message">Error message.</param>
		public void DisplayError(string message, Action retryAction = null)
		{
			DisplayUserMessage(message);

			// A null action turns the retry state off. For example, DisplayError("x") leaves
			// IsRetryRequired false, while passing an action enables the retry overlay.
			_retryAction = retryAction;
			IsRetryRequired = _retryAction != null;
		}

		protected bool CanExecuteCommand()
		{
			return (!IsBusy);
		}

		protected void OnBeforeApiCall(string message = null)
		{
			// Clears the retry action left by any earlier error, so an old retry cannot fire
			// during the new call.
			IsLoading = true;
			IsBusy = true;
			IsRetryRequired = false;
			UserMessage = message;
			_retryAction = null;
			// A null message shows only the loading state; any non-null message, including an
			// empty one, also shows the message text.
			ShowUserMessage = (UserMessage != null) ? true : false;
		}

		protected void OnApiCallCompleted()
		{
			// ShowUserMessage and UserMessage stay as they are, so a message set before or during
			// the call stays visible.
			IsLoading = false;
			IsBusy = false;
		}

		#endregion
		#endregion
	}
}
