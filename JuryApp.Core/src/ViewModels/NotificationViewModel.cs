/*
 * Drives a paged notification list with pull-to-refresh and a clear-all action.
 * GetNotificationList either reloads page 1 into an emptied list or appends the next page. A full
 * reload also clears the badge count and the device's tray notifications. ClearAllNotification
 * confirms with the user, asks the server to delete everything, then empties the list. The clear
 * command's can-execute depends on the list count, so both methods call ChangeCanExecute after
 * changing the list.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Linq;
using JuryApp.Core.Models;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Helpers;
using JuryApp.Core.ResourceFiles;
using Xamarin.Forms;

namespace JuryApp.Core.ViewModels
{
    public class NotificationViewModel : BaseViewModel
    {
        bool _showPullToRefreshIndicator;
        /// <summary>
        /// Set after each successful load to whether the server reports more notifications than are
        /// shown.
        /// </summary>
        bool _canLoadMoreNotification;
        int _currentPage = 1;

        #region Notification List
        public ObservableCollection<Notifications> NotificationsList { get; set; }
        public ICommand RefreshNotificationListCommand { get; set; }
        public Command NotificationClearCommand { get; set; }

        public bool ShowPullToRefreshIndicator
        {
            get { return _showPullToRefreshIndicator; }
            set { SetProperty(ref _showPullToRefreshIndicator, value); }
        }

        public Action ClearNotificationCountAction { get; set; }
        #endregion

        public NotificationViewModel(IPage page) : base(page)
        {
            NotificationsList = new ObservableCollection<Notifications>();
            RefreshNotificationListCommand = new Command(async () => await RefreshNotificationList(), () => CanExecuteCommand());
            NotificationClearCommand = new Command(async () => await ClearAllNotification(), () => CanDeleteNotifications());
            // The pull-to-refresh hint state comes from persisted settings, so once it is
            // dismissed it stays hidden.
            ShowPullToRefreshIndicator = Settings.ShowNotificationPullToRefreshIndicator;
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            // Reloads on the first appearance, or when other code has set the shared notification
            // refresh flag; the flag is cleared first.
            if (IsFirstViewAppearing || JuryAppSettings.SharedInstance.IsNotificationRefreshRequired)
            {
                JuryAppSettings.SharedInstance.IsNotificationRefreshRequired = false;
                GetNotificationList(false);
            }
        }

        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            DisableNotificationPullToRefreshIndicatorUi();
        }

        #region Private methods
        async Task GetNotificationList(bool isLoadMore)
        {
            OnBeforeApiCall();

            int currentPageToRequest = 1; // by default request with 1st page for refresh
            if (isLoadMore)
            {
                // Example: with `_currentPage` at 2, a load-more asks for page 3.
                currentPageToRequest = _currentPage + 1;
            }
            else
            {
                NotificationsList.Clear();
            }

            NotificationListResponse response = await _service.GetNotificationList(currentPageToRequest);

            if (response?.IsSuccess ?? false)
            {
                if(!isLoadMore)
                {
                    // Only a full reload resets the badge and clears the system notification tray.
                    ClearNotificationCountAction?.Invoke();

                    // clear device notification from app tray
                    DependencyService.Get<INotificationHelper>().ClearAllNotification();
                }
                
                // The page number advances only after a successful response.
                _currentPage = currentPageToRequest;

                // add notifications to the list
                if (response.Data != null)
                {
                    foreach (var notify in response.Data)
                        NotificationsList.Add(notify);
                }

                // check if more notification left to load
                _canLoadMoreNotification = NotificationsList.Count < response.Total;

                OnApiCallCompleted();

                if (NotificationsList.Count == 0)
                    DisplayUserMessage(AppResources.NoNotificationsReceived);
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
                OnApiCallCompleted();
                // The retry repeats the same request with the same `isLoadMore` value.
                DisplayError(response?.Message ?? AppResources.SomethingWentWrong, async () => await GetNotificationList(isLoadMore));
            }

            // Clear-all is offered only while the list holds something.
            NotificationClearCommand.ChangeCanExecute();
        }

        async Task RefreshNotificationList()
        {
            // A manual refresh permanently turns off the pull-to-refresh hint before reloading
            // page 1.
            DisableNotificationPullToRefreshIndicatorUi();
            HideRefresh();
            await GetNotificationList(false);
        }
        #endregion

        void DisableNotificationPullToRefreshIndicatorUi()
        {
            if (ShowPullToRefreshIndicator)
            {
                ShowPullToRefreshIndicator = false;
                Settings.ShowNotificationPullToRefreshIndicator = false;
            }
        }

        async Task ClearAllNotification()
        {
            // IsBusy is raised before the confirmation dialog; a cancel lowers it and returns
            // without touching the list.
            IsBusy = true;

            bool confirmation = await Page.ShowConfirmAlert(AppResources.AppTitle, AppResources.DeleteAllNotificationConfirmation);

            if (!confirmation)
            {
                IsBusy = false;
                return;
            }

            OnBeforeApiCall();

            BaseResponse response = await _service.ClearNotificationList();

            if (response?.IsSuccess == true)
            {
                // The local list is emptied only after the server confirms the deletion.
                NotificationsList.Clear();
                OnApiCallCompleted();
                await Page.ShowAlert(AppResources.AppTitle, response.Message);
                DisplayUserMessage(AppResources.NoNotificationsReceived);
            }
            else
            {
                OnApiCallCompleted();
                await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
            }
            NotificationClearCommand.ChangeCanExecute();
        }

        bool CanDeleteNotifications()
        {
            // Needs both the base can-execute and at least one notification shown.
            return CanExecuteCommand() && (NotificationsList.Count > 0);
        }
    }
}
