/*
 * Backs the side menu. It builds a fixed list of seven menu entries, tracks which one is selected
 * and forwards taps to handlers that the view assigns through MenuItemTappedAction and
 * LogoutButtonTappedAction. The constructor stores itself in a static field exposed as
 * SharedInstance, then sets up, in that order, the commands, the menu list, the logged-in user and
 * a "ProfileUpdated" message subscription. On first appearance it requests badge counts from the
 * service and sends the FCM token when it differs from the token recorded as sent. A profile
 * update only sets a flag; the user is reloaded the next time the drawer opens.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace JuryApp.Core.ViewModels
{
	public class MainMenuViewModel : BaseViewModel
    {
        #region Fields

        private ObservableCollection<MenuItemData> _menuItemList;
        private MenuItemData _currentSelectedMenuItem;
        private User _user;

        #endregion

        #region Constructors

        public MainMenuViewModel(IPage page) : base(page)
        {
            // Each newly built instance replaces the earlier one in SharedInstance.
            _instance = this;
            InitCommands();
            InitMenuItemList();
            InitProfileDetails();
            InitEventSubscriptions();
        }

        #endregion

        #region Properties
        public ObservableCollection<MenuItemData> MenuItemList
        {
            get { return _menuItemList; }
            set { SetProperty(ref _menuItemList, value); }
        }

        private static volatile MainMenuViewModel _instance;
        public static MainMenuViewModel SharedInstance => _instance;

        public User User
        {
            get { return _user; }
            set { SetProperty(ref _user, value); }
        }

        public ICommand MenuItemTappedCommand { get; set; }

        public ICommand LogOutButtonTappedCommand { get; set; }
        public ICommand OpenProfileCommand { get; set; }

        public Action<MenuItemData> MenuItemTappedAction { get; set; }

        public Action LogoutButtonTappedAction { get; set; }
        #endregion

        #region Public methods
        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
			if (IsFirstViewAppearing)
			{
                // This call is not awaited, so the badge counts are applied whenever the response
                // arrives.
                FetchBadgeCount();
                
                // The token is sent only when the current token differs from the one recorded as
                // sent to the server.
                if (Settings.FCMToken != Settings.FCMTokenUpdatedToServer)
                {
                    JuryAppUtils.UpdateDeviceToken(Settings.FCMToken);
                }
            }
		}

        private bool _isProfileUpdated;
        public void OnMenuDrawerOpened()
        {
            // The flag is set by the "ProfileUpdated" subscription and cleared here, so the user
            // is reloaded once per update.
            if (_isProfileUpdated)
            {
                _isProfileUpdated = false;
                InitProfileDetails();
            }
        }
        #endregion

        #region Badge

        public void SetBadgeCount(MenuItems menuItem, int count)
        {
            // Matches on MenuType. When no entry matches, the call does nothing.
            var selectedMenuItem = MenuItemList.FirstOrDefault(m => m.MenuType == menuItem);

            if (selectedMenuItem != null)
            {
                selectedMenuItem.BadgeCount = count;
                // Raises the change for the whole list so that bindings re-read it after the count
                // changes.
                OnPropertyChanged(nameof(MenuItemList));
            }
        }

        public void SetSelectedMenu(MenuItems menuItem)
        {
            // Goes through MenuItemSelected, so MenuItemTappedAction fires just as it does for a
            // tap.
            var selectedMenuItem = MenuItemList.FirstOrDefault(m => m.MenuType == menuItem);

            if (selectedMenuItem != null)
            {
                MenuItemSelected(selectedMenuItem);
            }
        }

        #endregion

        #region Private methods
        private void InitCommands()
        {
            MenuItemTappedCommand = new Command<MenuItemData>(
                (MenuItemData menuItem) =>
                {
                    MenuItemSelected(menuItem);
                }
            );

            // This command has no can-execute check, so repeat taps rely on the IsBusy guard in
            // ExecuteLogOutCommand.
            LogOutButtonTappedCommand = new Command(
                async () => await OnExecuteLogOutCommand());

            OpenProfileCommand = new Command(() =>
            {
                GoToProfileScreen();
            });
        }

        private void InitMenuItemList()
        {
			// My Cases is selected at start only for a logged-in user past first login. All Cases
			// is selected at start when logged out. How It Works is selected at a logged-in user's
			// first login.
			var userAllowed = false;
			if ((Settings.IsLoggedIn) && !Settings.IsFirstLogin)
			{
                userAllowed = true;
			}
            // The Invitations and Notifications badges start from the counts kept in Settings
            // until FetchBadgeCount replaces them.
            MenuItemList = new ObservableCollection<MenuItemData>
            {
                new MenuItemData(
                    MenuItems.MyCases,
                    AppResources.MyCases,
                    "icn_mycases",
					userAllowed,
                    0
                    ),
				new MenuItemData(
					MenuItems.AllCases,
					AppResources.AllCases,
					"icn_allcases",
					!Settings.IsLoggedIn,
					0
					),
                new MenuItemData(
                    MenuItems.Invitations,
                    AppResources.Invitations,
                    "icn_invitations",
                    false,
                    Settings.InvitationCount
                    ),
                new MenuItemData(
                    MenuItems.Notifications,
                    AppResources.Notifications,
                    "icn_notifications",
                    false,
                    Settings.NotificationCount
                    ),
                new MenuItemData(
                    MenuItems.MyProfile,
                    AppResources.MyProfile,
                    "icn_myprofile",
                    false,
                    0
                    ),
                new MenuItemData(
                    MenuItems.Settings,
                    AppResources.Settings,
                    "icn_settings",
                    false,
                    0
                    ),
                new MenuItemData(
                    MenuItems.HowItWorks,
                    AppResources.HowItWorks,
                    "icn_how",
                    Settings.IsLoggedIn && !userAllowed,
                    0
                    )
            };
            // In each login state exactly one of the three IsSelected flags is true. For example,
            // a logged-out user selects only All Cases, so this is never null after the list is
            // built.
            _currentSelectedMenuItem = MenuItemList.FirstOrDefault(m => m.IsSelected);
        }

        private void MenuItemSelected(MenuItemData menuItem)
        {
            // Deselecting the previous entry keeps a single item selected. Re-selecting the same
            // item still invokes the action.
            if (_currentSelectedMenuItem != null)
                _currentSelectedMenuItem.IsSelected = false;

            menuItem.IsSelected = true;
            _currentSelectedMenuItem = menuItem;
            MenuItemTappedAction?.Invoke(menuItem);
        }

        private void GoToProfileScreen()
        {
            // Reuses the normal selection path, so opening the profile behaves like tapping My
            // Profile.
            var menuItem = _menuItemList.FirstOrDefault(m => m.MenuType == MenuItems.MyProfile);
            if (menuItem != null)
                MenuItemSelected(menuItem);
        }

        private async Task OnExecuteLogOutCommand()
        {
            // The view's handler runs before the confirmation dialog is shown.
            LogoutButtonTappedAction?.Invoke();
            await ExecuteLogOutCommand();
        }

        private async Task FetchBadgeCount()
        {
            // A logged-out user makes no request, and the badges keep their Settings values.
            if (!Settings.IsLoggedIn)
            {
                return;
            }

            BadgeCountResponse response = await _service.GetBadgeCount();

            // The response must report success and carry data; otherwise the current counts are
            // left unchanged.
            if (response?.IsSuccess == true && response.Data != null)
            {
                SetBadgeCount(MenuItems.Invitations, response.Data.InvitationCount);
                SetBadgeCount(MenuItems.Notifications, response.Data.NotificationCount);
            }
        }

        private void InitProfileDetails()
        {
            // Reads the user held by the shared settings instance at the time of the call.
            User = JuryAppSettings.SharedInstance.LogedInUser;
        }

        private void InitEventSubscriptions()
        {
            // Subscribes this instance to "ProfileUpdated" messages whose sender type is
            // EventArgs; the handler only sets the flag that OnMenuDrawerOpened checks.
            MessagingCenter.Subscribe<EventArgs>(this, "ProfileUpdated", (args) =>
            {
                _isProfileUpdated = true;
            });
        }
        #endregion
    }
}
