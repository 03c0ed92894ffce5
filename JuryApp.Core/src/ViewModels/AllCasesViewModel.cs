/*
 * Drives a paged, searchable and filterable list of all cases in CaseListToShow, which the view
 * binds to, and exposes commands for search, filtering, paging, refresh, detail navigation, login
 * and abuse reporting. A fresh load asks for page 1 and clears the list. It runs on first
 * appearance, a new search or filter, or pull-to-refresh. Load-more asks for the page after
 * _currentPage and appends to the list. The search text and the selected filter are kept in fields
 * and reused by every fetch, so a later load-more keeps the same query. Collection changes are
 * queued onto the main thread, and a fetch started while IsBusy is set does nothing.
 */
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using JuryApp.Core.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JuryApp.Core.ViewModels
{
    /// <summary>
    /// Implements IFilterSelectionListener so it can hand itself to the filter page and receive the
    /// chosen filter through OnFilterItemSelected.
    /// </summary>
    public class AllCasesViewModel : BaseViewModel, IFilterSelectionListener
    {
        #region Private Variables

        /// <summary>
        /// The choices offered on the filter page; built once in InitCaseFilters and passed to that
        /// page each time it opens.
        /// </summary>
        private List<Filter> _caseFilterList;
        private Filter _selectedCaseFilter;
        private string _searchText;
        /// <summary>
        /// Last page loaded successfully; load-more requests the page after it, and a successful
        /// fresh load sets it back to 1.
        /// </summary>
        private int _currentPage = 1;
        private bool _showPullToRefreshIndicator;
        /// <summary>
        /// Set while navigation to the filter page is pending, so a second tap in that time does
        /// not open it again.
        /// </summary>
        private bool _showFilterPopupInProgress;
        /// <summary>
        /// True while the list holds fewer items than the server's reported total; read by the
        /// can-execute check of LoadMoreCaseListCommand.
        /// </summary>
        private bool _canLoadMoreCaseList;
        #endregion

        #region Public Properties

        public bool ShowPullToRefreshIndicator
        {
            get { return _showPullToRefreshIndicator; }
            set { SetProperty(ref _showPullToRefreshIndicator, value); }
        }

        public ObservableCollection<Case> CaseListToShow { get; set; }
        /// <summary>
        /// Recomputed from Settings.IsLoggedIn on every read, as are ShowMenu and ShowLogin.
        /// </summary>
        public bool IsAbuseFlagVisible => Settings.IsLoggedIn;

        public ICommand LoginCommand { get; set; }
        public ICommand GoToCaseDetailCommand { get; set; }
        public ICommand ReportAbuseCommand { get; set; }
        public ICommand OnSearchCaseCommand { get; set; }
        public ICommand OnSearchTextChangedCommand { get; set; }
        public ICommand ShowFiltersCommand { get; set; }
        public ICommand LoadMoreCaseListCommand { get; set; }
        public ICommand RefreshAllCaseListCommand { get; set; }

        public bool ShowMenu => Settings.IsLoggedIn;
        public bool ShowLogin => !Settings.IsLoggedIn;
        #endregion

        #region Constructor

        public AllCasesViewModel(IPage page) : base(page)
        {
            CaseListToShow = new ObservableCollection<Case>();

            InitCaseFilters();

            // Every command except load-more shares the CanExecuteCommand check; load-more is
            // enabled only while more pages remain.
            GoToCaseDetailCommand = new Command<Case>((caseItem) => GoToCaseDetailScreen(caseItem),
                                                      (caseItem) => CanExecuteCommand());
            ReportAbuseCommand = new Command<Case>(async (caseItem) => await ExecuteReportAbuse(caseItem),
                                                   (caseItem) => CanExecuteCommand());
            OnSearchCaseCommand = new Command<string>(async (searchText) => await OnSearchCase(searchText),
                                                      (searchText) => CanExecuteCommand());
            OnSearchTextChangedCommand = new Command<string>((searchText) => OnSearchTextChanged(searchText),
                                                              (searchText) => CanExecuteCommand());
            ShowFiltersCommand = new Command(() => ShowFilterPopup(),
                                             () => CanExecuteCommand());
            LoginCommand = new Command(() => GoToLoginScreen(),
                                       () => CanExecuteCommand());
            LoadMoreCaseListCommand = new Command(async () => await FetchCaseList(isLoadMore: true),
                                                  () => CanLoadMoreCaseList());
            RefreshAllCaseListCommand = new Command(async () => await RefreshAllCaseList(),
                                                    CanExecuteCommand);

            // Starts from the persisted setting, which DisableAllCasePullToRefreshIndicatorUi
            // turns off once the page disappears or is refreshed.
            ShowPullToRefreshIndicator = Settings.ShowAllCasePullToRefreshIndicator;
        }
        #endregion

        #region View Event Handlers

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();

            // Reloads page 1 on first appearance or whenever the shared refresh flag is set; the
            // fetch is started without being awaited.
            if (IsFirstViewAppearing || JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired)
            {
                FetchCaseList(isLoadMore: false);
            }
        }

        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            DisableAllCasePullToRefreshIndicatorUi();
        }

        /// <summary>
        /// Stores the filter chosen on the filter page, then reloads from page 1 so the list
        /// matches it.
        /// </summary>
        public void OnFilterItemSelected(Filter filter)
        {
            _selectedCaseFilter = filter;
            FetchCaseList(isLoadMore: false);
        }

        #endregion

        #region Private Utility Methods

        /// <summary>
        /// Ids are CaseFilters values stored as int and cast back when fetching; All is marked
        /// selected and becomes the initial filter.
        /// </summary>
        private void InitCaseFilters()
        {
            _caseFilterList = new List<Filter>();
            _caseFilterList.Add(new Filter(filterId: (int)CaseFilters.All, filterName: AppResources.All, isSelected: true));
            _caseFilterList.Add(new Filter(filterId: (int)CaseFilters.Ongoing, filterName: AppResources.Ongoing, isSelected: false));
            _caseFilterList.Add(new Filter(filterId: (int)CaseFilters.Past, filterName: AppResources.Past, isSelected: false));

            _selectedCaseFilter = _caseFilterList.First();
        }

        private async Task FetchCaseList(bool isLoadMore)
        {
            // A fetch requested while busy is dropped, not queued.
            if (IsBusy)
                return;

            OnBeforeApiCall();

            int currentPageToRequest = 1;

            // Example: with _currentPage 2, load-more asks for page 3; a fresh load asks for page
            // 1 and empties the list first.
            if (isLoadMore)
            {
                currentPageToRequest = _currentPage + 1;
            }
            else
            {
                // The clear is queued on the main thread before the request is sent, so it runs
                // ahead of the block that adds the new items.
                Device.BeginInvokeOnMainThread(()=>
                CaseListToShow.Clear());
            }

            CaseListResponse response = await _service.GetAllCaseList((CaseFilters)_selectedCaseFilter.FilterId, _searchText, currentPageToRequest);
            if (response?.IsSuccess == true)
            {
               Device.BeginInvokeOnMainThread(()=>
                {
                    // Changed only on success, so a failed load-more leaves it as it was and a
                    // retry asks for the same page again.
                    _currentPage = currentPageToRequest;

                    if (response.Data != null && response.Data.Any())
                    {
                        foreach (var item in response.Data)
                        {
                            CaseListToShow.Add(item);
                        }

                        // Example: 20 items shown with Total 45 gives true; once 45 are shown, or
                        // a page comes back empty, paging stops.
                        _canLoadMoreCaseList = CaseListToShow.Count < response.Total ? true : false;
                    }
                    else
                    {
                        _canLoadMoreCaseList = false;
                    }

                    OnApiCallCompleted();

                    OnAllCasetListFetched();
                });
            }
            else
            {
                // A null response shows the generic message; DisplayError gets a retry callback
                // that repeats this fetch with the same isLoadMore.
                Device.BeginInvokeOnMainThread(()=>
                    Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong));

                OnApiCallCompleted();
                DisplayError(response?.Message ?? AppResources.SomethingWentWrong, async () => { await FetchCaseList(isLoadMore); });
            }
        }

        private void OnAllCasetListFetched()
        {
            // Only for an empty list, one message is chosen: search text comes first, then the All
            // filter, then any other filter.
            if (CaseListToShow == null || !CaseListToShow.Any())
            {
                if (!string.IsNullOrEmpty(_searchText))
                {
                    DisplayUserMessage(AppResources.NoSearchResults);
                }
                else if (_selectedCaseFilter.FilterId == (int)CaseFilters.All)
                {
                    DisplayUserMessage(AppResources.NoCasesPresent);
                }
                else
                {
                    DisplayUserMessage(AppResources.NoCasesMatchingFilter);
                }
            }
        }

        private async Task RefreshAllCaseList()
        {
            // Hides the indicator and the refresh state before reloading page 1 with the current
            // search text and filter.
            DisableAllCasePullToRefreshIndicatorUi();
            HideRefresh();

            await FetchCaseList(isLoadMore: false);
        }

        private void GoToCaseDetailScreen(Case caseItem)
        {
            Page.NavigateTo(PageEnum.CaseDetail, caseItem);
        }

        private async void ShowFilterPopup()
        {
            // Ignored while a fetch is running or the filter page is already being opened.
            if (_showFilterPopupInProgress || IsBusy)
                return;

            _showFilterPopupInProgress = true;

            // Passes this view model as the listener together with the shared filter list; the
            // guard is cleared when the navigation task completes.
            await Page.NavigateTo(PageEnum.CaseFilter, new Tuple<IFilterSelectionListener, List<Filter>>(this, _caseFilterList));

            _showFilterPopupInProgress = false;
        }

        private void GoToLoginScreen()
        {
            Page.SetStartPage(PageEnum.Login);
        }

        /// <summary>
        /// Sends the inverted IsAbusive value; only on success is the flag flipped and copied onto
        /// the list entry with the same CaseID, which may be a different instance from caseItem.
        /// </summary>
        private async Task ExecuteReportAbuse(Case caseItem)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                OnBeforeApiCall();

                ReportAbuseResponse response = await _service.ReportAbuseCase(caseItem.CaseID, !caseItem.IsAbusive);

                if (response?.IsSuccess == true)
                {
                    caseItem.IsAbusive = !caseItem.IsAbusive;

                    var updateCase = CaseListToShow.FirstOrDefault(i => i.CaseID == caseItem.CaseID);

                    if (updateCase != null)
                    {
                        var indexOfItem = CaseListToShow.IndexOf(updateCase);
                        CaseListToShow[indexOfItem].IsAbusive = caseItem.IsAbusive;
                    }

                    await Page.ShowAlert(AppResources.AppTitle, response.Message);

                    OnApiCallCompleted();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the finally block always clears IsBusy and calls
                // OnApiCallCompleted, including when the response was not a success and no alert
                // was shown.
                Logger.Error("Ooops! Something went wrong while Processing ExecuteReportAbuse. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
                OnApiCallCompleted();
            }
        }

        private async Task OnSearchCase(string searchText)
        {
            _searchText = searchText;

            await FetchCaseList(isLoadMore: false);
        }

        private void OnSearchTextChanged(string searchText)
        {
            // Example: typing "ab" then "abc" within a second starts two delayed tasks; the first
            // finds _searchText is "abc", not "ab", and skips, so only "abc" is searched.
            _searchText = searchText;

            //Instead of searching everytime the user enters a character, wait for 1 second,
            //if the user does not enter any more characters, search for the words typed
            Task.Run(async () =>
            {
                await Task.Delay(1000);

                if (_searchText == searchText)
                {
                    await OnSearchCase(searchText);
                }
            });
        }

        private bool CanLoadMoreCaseList()
        {
            return _canLoadMoreCaseList;
        }

        private void DisableAllCasePullToRefreshIndicatorUi()
        {
            // Writes only when the indicator is shown; storing false in Settings keeps it off for
            // view models created later.
            if (ShowPullToRefreshIndicator)
            {
                ShowPullToRefreshIndicator = false;
                Settings.ShowAllCasePullToRefreshIndicator = false;
            }
        }
        #endregion
    }
}
