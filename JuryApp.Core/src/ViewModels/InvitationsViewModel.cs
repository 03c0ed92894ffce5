/*
 * Drives a paged list of invitations split into a received tab and a sent tab, narrowed by a
 * status filter. The view's commands feed into FetchInvitationList, which reads the shared state:
 * the tab flag, `_selectedFilter`, `_currentPage` and `_canLoadMoreInvitationList`. A full reload
 * empties the list before requesting page 1, while load-more appends the next page.
 * ShowFilterPopup passes this instance to the filter page, and the chosen filter returns through
 * OnFilterItemSelected. Accept and decline ask for confirmation, then replace the changed
 * invitation in place with the server's copy.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JuryApp.Core.Models;
using JuryApp.Core.Common;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Helpers;
using JuryApp.Core.ResourceFiles;
using Xamarin.Forms;

namespace JuryApp.Core.ViewModels
{
    public class InvitationsViewModel : BaseViewModel, IFilterSelectionListener
    {
        /// <summary>
        /// Starts on the received tab; TabSelectionCommandExecuted only flips it when the other tab
        /// is tapped.
        /// </summary>
        bool _isReceivedTabSelected = true;
        bool _showPullToRefreshIndicator;
        /// <summary>
        /// Last page that loaded successfully. It changes only on a successful response, so a
        /// failed load-more retries the same page number.
        /// </summary>
        int _currentPage = 1;

        public ICommand TabSelectionCommand { get; set; }
        public ICommand AcceptInvitationCommand { get; set; }
        public ICommand DeclineInvitationCommand { get; set; }
        public ICommand InvitationDetailCommand { get; set; }
        public ICommand ShowFiltersCommand { get; set; }
        public ICommand LoadMoreInvitationListCommand { get; set; }
        public ICommand RefreshInvitationListCommand { get; set; }
        public ICommand InviteItemTappedCommand { get; set; }
        public Action ClearInvitationCountAction { get; set; }

        #region Invitations List
        List<Filter> _invitationFilterList;
        Filter _selectedFilter;
        /// <summary>
        /// Recomputed after each successful fetch and used as the can-execute of
        /// LoadMoreInvitationListCommand.
        /// </summary>
        bool _canLoadMoreInvitationList;

        public bool ShowPullToRefreshIndicator
        {
            get { return _showPullToRefreshIndicator; }
            set { SetProperty(ref _showPullToRefreshIndicator, value); }
        }

        public ObservableCollection<Invitations> InvitationList { get; set; }

        public Color ReceiveBackground
        {
            // The selected tab gets the yellow resource colour and the other gets the primary
            // colour; SentBackground below is the mirror image.
            get { return IsReceivedTabSelected ? (Color)Application.Current.Resources["PrimaryYellowColor"] : (Color)Application.Current.Resources["PrimaryColor"]; }
        }

        public Color SentBackground
        {
            get { return !IsReceivedTabSelected ? (Color)Application.Current.Resources["PrimaryYellowColor"] : (Color)Application.Current.Resources["PrimaryColor"]; }
        }

        public bool IsReceivedTabSelected
        {
            get { return _isReceivedTabSelected; }
            set
            {
                SetProperty(ref _isReceivedTabSelected, value);
                // Both background properties are derived from this flag, so their change notices
                // are raised here or the tab colours would not follow a tab switch.
                OnPropertyChanged(nameof(ReceiveBackground));
                OnPropertyChanged(nameof(SentBackground));
            }
        }
        #endregion

        public InvitationsViewModel(IPage page) : base(page)
        {
            InvitationList = new ObservableCollection<Invitations>();

            InitInvitationFilters();
            TabSelectionCommand = new Command<string>(item => TabSelectionCommandExecuted(item));
            AcceptInvitationCommand = new Command<Invitations>(async (item) => await ExecuteUpdateInvitationStatusCommand(item, InvitationStatus.Accepted));
            DeclineInvitationCommand = new Command<Invitations>(async (item) => await ExecuteUpdateInvitationStatusCommand(item, InvitationStatus.Rejected));
            InviteItemTappedCommand = new Command<Invitations>(async (item) => await ExecuteInviteItemTappedCommand(item));
            InvitationDetailCommand = new Command<Invitations>((Invitations item) => ExecuteInvitationItemClickCommand(item), (Invitations item) => CanExecuteCommand());
            ShowFiltersCommand = new Command(() => ShowFilterPopup(), () => CanExecuteCommand());
            // Load-more asks for `_currentPage + 1`; its can-execute reflects whether the last
            // response reported more items than are shown.
            LoadMoreInvitationListCommand = new Command(async () => await FetchInvitationList(isLoadMore: true), CanLoadMoreInvitationList);
            RefreshInvitationListCommand = new Command(async () => await RefreshInvitationList(), () => CanExecuteCommand());

            // The pull-to-refresh hint state is persisted, so once it is turned off it stays off
            // on later visits.
            ShowPullToRefreshIndicator = Settings.ShowInvitationPullToRefreshIndicator;
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            // Reloads on the first appearance, or when other code has set the shared refresh flag.
            if (IsFirstViewAppearing || JuryAppSettings.SharedInstance.IsInvitationRefreshRequired)
            {
                // The flag is cleared before fetching so the next appearance does not reload
                // again.
                JuryAppSettings.SharedInstance.IsInvitationRefreshRequired = false;
                FetchInvitationList(false);
            }
        }

        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            DisableInvitationPullToRefreshIndicatorUi();
        }

        #region Private methods
        void InitInvitationFilters()
        {
            _invitationFilterList = new List<Filter>();
            _invitationFilterList.Add(new Filter((int)InvitationStatusFilters.All, AppResources.All));
            _invitationFilterList.Add(new Filter((int)InvitationStatusFilters.Open, AppResources.Open, true));
            _invitationFilterList.Add(new Filter((int)InvitationStatusFilters.Accepted, AppResources.Accepted));
            _invitationFilterList.Add(new Filter((int)InvitationStatusFilters.Declined, AppResources.Declined));

            // The Open filter is created with the selected flag set, so the first load shows open
            // invitations.
            _selectedFilter = _invitationFilterList.FirstOrDefault(i => i.IsSelected == true);
        }

        async Task FetchInvitationList(bool isLoadMore = false)
        {
            // A second fetch is dropped while one is in progress, including fetches started by tab
            // or filter changes.
            if (IsBusy)
                return;

            OnBeforeApiCall();

            int currentPageToRequest = 1; // by default request with 1st page for refresh
            if (isLoadMore)
            {
                // Example: after pages 1 and 2 have loaded, `_currentPage` is 2, so this requests
                // page 3.
                currentPageToRequest = _currentPage + 1;
            }
            else
            {
                // A full reload empties the list before the request, so old rows never mix with
                // the new tab or filter.
                InvitationList.Clear();
            }

            InvitationListResponse response = await _service.GetInvitationList((InvitationStatusFilters)_selectedFilter.FilterId, IsReceivedTabSelected, currentPageToRequest);

            if (response?.IsSuccess ?? false)
            {
                // Only a full reload clears the invitation badge count; paging does not.
                if(!isLoadMore)
                    ClearInvitationCountAction?.Invoke();
                
                _currentPage = currentPageToRequest;

                if (response.Data != null && response.Data.Any())
                {
                    foreach (var inv in response.Data)
                        InvitationList.Add(inv);

                    // check if more invitations left to load
                    _canLoadMoreInvitationList = InvitationList.Count < response.Total;
                }
                else
                {
                    // A successful but empty page stops further load-more requests.
                    _canLoadMoreInvitationList = false;
                }

                OnApiCallCompleted();
                // Display empty list message if required
                ShowEmptyInvitationsMessageIfRequired();
            }
            else
            {
                // The failure path alerts first, then registers a retry that repeats the same call
                // with the same `isLoadMore`.
                await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
                OnApiCallCompleted();
                DisplayError(response?.Message ?? AppResources.SomethingWentWrong, async () => await FetchInvitationList(isLoadMore));
            }
        }

        async Task RefreshInvitationList()
        {
            // A manual refresh turns the pull-to-refresh hint off for good before reloading page
            // 1.
            DisableInvitationPullToRefreshIndicatorUi();
            HideRefresh();
            await FetchInvitationList();
        }

        void ShowEmptyInvitationsMessageIfRequired()
        {
            if (InvitationList == null || !InvitationList.Any())
            {
                // With the All filter an empty list means the tab has nothing, so a tab-specific
                // message is shown; any other filter gets the no-match message.
                if (_selectedFilter.FilterId == (int)InvitationStatusFilters.All)
                    DisplayUserMessage(IsReceivedTabSelected ? AppResources.NoInvitationsReceived : AppResources.NoInvitationSent);
                else
                    DisplayUserMessage(AppResources.NoInvitationMathchingFilter);
            }
        }

        async void ShowFilterPopup()
        {
            // The filter page receives this listener together with the shared filter list as one
            // tuple parameter.
            await Page.NavigateTo(PageEnum.InvitationFilter, new Tuple<IFilterSelectionListener, List<Filter>>(this, _invitationFilterList));
        }

        async void ExecuteInvitationItemClickCommand(Invitations invitationItem)
        {
            // Flags only the tapped item as busy for 400 ms; no data is requested.
            invitationItem.IsBusy = true;
            await Task.Delay(400);
            invitationItem.IsBusy = false;
        }

        async Task ExecuteInviteItemTappedCommand(Invitations invitationItem)
        {
            if (IsBusy)
                return;

            OnBeforeApiCall();
            // Opens the case detail page for the invitation's CaseId.
            await Page.NavigateTo(PageEnum.CaseDetail, invitationItem.CaseId);
            OnApiCallCompleted();
        }

        async Task ExecuteUpdateInvitationStatusCommand(Invitations invitationItem, InvitationStatus status)
        {
            if (IsBusy)
                return;

            // IsBusy is set before the confirmation dialog so the other IsBusy-guarded commands
            // ignore taps while it is open; it is reset at the end on both confirm and cancel.
            IsBusy = true;

            bool confirmation = await Page.ShowConfirmAlert(AppResources.AppTitle, status == InvitationStatus.Accepted ? AppResources.ConfirmInvitationAcceptance : AppResources.ConfirmInvitationRejection);

            if (confirmation)
            {
                OnBeforeApiCall();

                InvitationItemResponse response = await _service.UpdateInvitationStatus(invitationItem, status);

                if (response?.IsSuccess == true)
                {
                    // The matching row is found by InvitationId and replaced by index, so the
                    // collection reports a single item replacement. If no row matches, the list is
                    // left as is.
                    var existingInvitation = InvitationList.FirstOrDefault(i => i.InvitationId == invitationItem.InvitationId);

                    if (existingInvitation != null)
                    {
                        int index = InvitationList.IndexOf(existingInvitation);
                        InvitationList[index] = response.Data;
                    }

                    if (status == InvitationStatus.Accepted)
                        JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired = true;
                    OnApiCallCompleted();
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                else
                {
                    OnApiCallCompleted();
                    await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
                }
            }

            IsBusy = false;
        }

        void TabSelectionCommandExecuted(string selectedTab)
        {
            if (IsBusy)
                return;

            // Tab "0" is received and "1" is sent. Tapping the tab that is already selected
            // returns without fetching.
            if (IsReceivedTabSelected == true && selectedTab == "1")
            {
                // from received to sent tab
                IsReceivedTabSelected = false;
            }
            else if (IsReceivedTabSelected == false && selectedTab == "0")
            {
                // from send to received tab
                IsReceivedTabSelected = true;
            }
            else
                return;

            // load data
            FetchInvitationList(false);
        }

        bool CanLoadMoreInvitationList() => _canLoadMoreInvitationList;

        /// <summary>
        /// Called back by the filter page. It swaps the filter and reloads from page 1.
        /// </summary>
        public void OnFilterItemSelected(Filter filter)
        {
            _selectedFilter = filter;
            FetchInvitationList(false);
        }

        void DisableInvitationPullToRefreshIndicatorUi()
        {
            // Settings are written only on the first call that actually turns the hint off.
            if (ShowPullToRefreshIndicator)
            {
                ShowPullToRefreshIndicator = false;
                Settings.ShowInvitationPullToRefreshIndicator = false;
            }
        }
        #endregion
    }
}
