/*
 * Shows the logged-in user's profile and a switch that turns notifications on or off. On every
 * appearance it reloads a copy of the stored user and sets the switch from NotifyStatus, with
 * IsInitialLoading set so the toggle handler ignores that programmatic change. A user toggle sends
 * the new state to the server. On success the change is saved to the stored profile; on failure
 * the switch is flipped back.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;

using Xamarin.Forms;

using Newtonsoft.Json;

namespace JuryApp.Core.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        User _userData;
        bool _notificationEnable;

        #region Properties
        public User UserData
        {
            get => _userData;
            private set => SetProperty(ref _userData, value);
        }

        public bool NotificationEnable
        {
            get => _notificationEnable;
            set => SetProperty(ref _notificationEnable, value);
        }
        #endregion

        #region Commands
        public ICommand NotificationSwitch_Toggled { get; set; }
        #endregion

        public SettingsViewModel(IPage page) : base(page)
        {
            NotificationSwitch_Toggled = new Command(async (item) => await ExecuteNotificationToggle());
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            UserData = GetUserProfileData();
            IsInitialLoading = true;
            // A null NotifyStatus is shown as enabled.
            NotificationEnable = UserData.NotifyStatus ?? true;
            IsInitialLoading = false;
        }

        async Task ExecuteNotificationToggle()
        {
            if (IsBusy || IsInitialLoading)
                return;

            OnBeforeApiCall();

            // The server receives 1 for enabled and 0 for disabled.
            SettingNotificationResponse response = await _service.SettingNotification(NotificationEnable ? 1 : 0);

            if (response.IsSuccess)
            {
                UserData.NotifyStatus = NotificationEnable;
                // The copy is updated and then persisted, so the stored user changes only after
                // the server accepts the change.
                await JuryAppUtils.SaveProfileDetails(UserData);
                await Page.ShowAlert(AppResources.AppTitle, response.Message); 
            }
            else
            {
                // On failure the switch is reverted so it shows the state the server still holds.
                NotificationEnable = !NotificationEnable;
                await Page.ShowAlert(AppResources.AppTitle, response.Message);
            }

            OnApiCallCompleted();
        }

        User GetUserProfileData()
        {
            // return copy of user saved in app settings
            return JsonConvert.DeserializeObject<User>(JsonConvert.SerializeObject(JuryAppSettings.SharedInstance.LogedInUser));
        }
    }
}
