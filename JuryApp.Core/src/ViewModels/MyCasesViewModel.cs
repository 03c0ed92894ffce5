/*
 * Manages the case list returned by GetMyCaseList as a paged, searchable and filterable collection
 * in CaseListToShow, with commands to open, add, delete, report and refresh cases. Each fetch
 * reads the selected filter and the stored search text. A fresh load requests page 1 and clears
 * the list, while load-more requests the next page and appends. During a load-more,
 * LoadMoreItemThreshold is disabled and afterwards restored according to whether the server's
 * total exceeds what is shown. On appearing it also resends any purchase kept in Settings for
 * validation, and clears it once the service answers with an accepted error code.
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
    /// Implements IFilterSelectionListener so it can pass itself to the filter page and get the
    /// chosen filter back through OnFilterItemSelected.
    /// </summary>
    public class MyCasesViewModel : BaseViewModel, IFilterSelectionListener
    {
        #region Private Variables

        /// <summary>
        /// Six filter choices, built once in InitCaseFilters and handed to the filter page each
        /// time it opens.
        /// </summary>
        private List<Filter> _caseFilterList;
        private Filter _selectedCaseFilter;
        private string _searchText;
        /// <summary>
        /// Last page loaded successfully; load-more asks for the page after it, and a successful
        /// fresh load sets it back to 1.
        /// </summary>
        private int _currentPage = 1;
        private bool _showPullToRefreshIndicator;
        /// <summary>
        /// Set while navigation to the filter page is pending, so repeated taps do not open it
        /// twice.
        /// </summary>
        private bool _showFilterPopupInProgress;
        /// <summary>
        /// True while fewer items are shown than the server's total; it drives both the can-execute
        /// check of LoadMoreCaseListCommand and the LoadMoreItemThreshold set after each fetch.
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
        public ICommand GoToCaseDetailCommand { get; set; }
        public ICommand ReportAbuseCommand { get; set; }
        public ICommand OnSearchCaseCommand { get; set; }
        public ICommand OnSearchTextChangedCommand { get; set; }
        public ICommand ShowFilterCommand { get; set; }
        public ICommand AddNewCaseCommand { get; set; }
        public ICommand LoadMoreCaseListCommand { get; set; }
        public ICommand RefreshMyCaseListCommand { get; set; }
        public Command DeleteCaseCommand { get; set; }
        #endregion

        #region Constructor

        public MyCasesViewModel(IPage page) : base(page)
        {
            InitCaseFilters();

            CaseListToShow = new ObservableCollection<Case>();

            // All commands except load-more share the CanExecuteCommand check; load-more is
            // enabled only while more pages remain.
            GoToCaseDetailCommand = new Command<Case>((caseItem) => GoToCaseDetailScreen(caseItem),
                                                       (caseItem) => CanExecuteCommand());
            ReportAbuseCommand = new Command<Case>(async (caseItem) => await ExecuteReportAbuse(caseItem),
                                                   (caseItem) => CanExecuteCommand());
            OnSearchCaseCommand = new Command<string>(async (searchText) => await OnSearchCase(searchText),
                                                      (searchText) => CanExecuteCommand());
            OnSearchTextChangedCommand = new Command<string>((searchText) => OnSearchTextChanged(searchText),
                                                              (searchText) => CanExecuteCommand());
            ShowFilterCommand = new Command(() => ShowFilterPopup(),
                                            () => CanExecuteCommand());
            AddNewCaseCommand = new Command(async () => await GoToAddNewCaseScreen(),
                                            () => CanExecuteCommand());
            LoadMoreCaseListCommand = new Command(async () => await FetchCaseList(isLoadMore: true),
                                                  () => CanLoadMoreCaseList());
            RefreshMyCaseListCommand = new Command(async () => await RefreshMyCaseList(),
                                                   () => CanExecuteCommand());
            DeleteCaseCommand = new Command<Case>(async (caseItem) => await ExecuteDeleteCase(caseItem),
                                                  (caseItem) => CanExecuteCommand());
            // Starts from the persisted setting, which DisableMyCasePullToRefreshIndicatorUi turns
            // off once the page disappears or is refreshed.
            ShowPullToRefreshIndicator = Settings.ShowMyCasePullToRefreshIndicator;
        }
        #endregion

        #region View Event Handlers

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();

            // The shared flag is cleared before fetching, so one refresh request causes only one
            // reload.
            if (IsFirstViewAppearing || JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired)
            {
                JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired = false;
                FetchCaseList(isLoadMore: false);
            }

            //Verify Purchase if there is any
            if (!string.IsNullOrEmpty(Settings.CaseId) && !string.IsNullOrEmpty(Settings.PurchaseData))
            {
                // Runs only when both a case id and purchase data are stored; verification runs in
                // the background without being awaited.
                Task.Run(async () => await VerifyPurchase());
            }
        }

        public override void OnViewDisappearing()
        {
            base.OnViewDisappearing();
            DisableMyCasePullToRefreshIndicatorUi();
        }

        /// <summary>
        /// Stores the filter chosen on the filter page and reloads from page 1 so the list matches
        /// it.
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
            _caseFilterList.Add(new Filter(filterId: (int)CaseFilters.Plaintiff, filterName: AppResources.Plaintiff, isSelected: false));
            _caseFilterList.Add(new Filter(filterId: (int)CaseFilters.Defendant, filterName: AppResources.Defendant, isSelected: false));
            _caseFilterList.Add(new Filter(filterId: (int)CaseFilters.Juror, filterName: AppResources.Juror, isSelected: false));

            _selectedCaseFilter = _caseFilterList.First();
        }

        async Task VerifyPurchase()
        {
            // PurchaseData holds a PurchaseInfo serialized as JSON.
            var purchaseInfo = JsonConvert.DeserializeObject<PurchaseInfo>(Settings.PurchaseData);

            PurchaseValidationResponse response = await _service.SubscriptionValidation(purchaseInfo);
            // Error 0 or 1109 clears both stored values, so verification stops; any other code
            // keeps them, so the next appearance sends the purchase again.
            if (response.Error == 0 || response.Error == 1109)
            {
                Settings.PurchaseData = string.Empty;
                Settings.CaseId = string.Empty;
            }

        }

        private async Task FetchCaseList(bool isLoadMore)
        {
            // A fetch requested while busy is dropped, not queued.
            if (IsBusy)
                return;

            OnBeforeApiCall();

            int currentPageToRequest = 1;

            // Example: with _currentPage 2, load-more asks for page 3; the threshold stays -1
            // until the fetch ends, then becomes 1 if more items remain or 0 if not.
            if (isLoadMore)
            {
                LoadMoreItemThreshold = -1; //disable further calls to LoadMoreCaseList

                currentPageToRequest = _currentPage + 1;

            }
            else
            {
                // The clear is queued on the main thread before the request, so it runs ahead of
                // the block that adds the new items.
                Device.BeginInvokeOnMainThread(()=>
                CaseListToShow.Clear());
            }


            CaseListResponse response = await _service.GetMyCaseList((CaseFilters)_selectedCaseFilter.FilterId,
                                                                      _searchText,
                                                                      currentPageToRequest);
            if (response?.IsSuccess == true)
            {
                // Set only on success and before the main-thread block, so a failed load-more
                // keeps the page number for its retry.
                _currentPage = currentPageToRequest;

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (response.Data != null && response.Data.Any())
                    {
                        foreach (var item in response.Data)
                        {
                            CaseListToShow.Add(item);
                        }

                        // Example: 20 items shown with Total 45 gives true; at 45 of 45, or when a
                        // page comes back empty, paging stops.
                        _canLoadMoreCaseList = CaseListToShow.Count < response.Total;
                    }
                    else
                    {
                        _canLoadMoreCaseList = false;
                    }

                    OnApiCallCompleted();

                    OnCaseListFetched();
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(()=>
                {
                    // A null response (no reply at all) shows the generic error.
                    Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
                });

                OnApiCallCompleted();
                // DisplayError gets a retry callback that reruns this fetch with the same
                // isLoadMore.
                DisplayError(response?.Message ?? AppResources.SomethingWentWrong, async () => { await FetchCaseList(isLoadMore); });
            }

            // Queued after the main-thread block above, so it reads the _canLoadMoreCaseList that
            // this fetch has set.
            Device.BeginInvokeOnMainThread(() => LoadMoreItemThreshold = _canLoadMoreCaseList ? 1 : 0);
        }

        private void OnCaseListFetched()
        {
            // Only for an empty list, one message is chosen: search text first, then the All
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

        private async Task RefreshMyCaseList()
        {
            // Hides the indicator and the refresh state before reloading page 1 with the current
            // search text and filter.
            DisableMyCasePullToRefreshIndicatorUi();
            HideRefresh();

            await FetchCaseList(isLoadMore: false);
        }

        private void GoToCaseDetailScreen(Case caseItem)
        {
            if (caseItem.IsOpened)
            {
                //this will close the banner. Instead of emptying the entire view model, make IsOpened false to close the banner
                caseItem.IsOpened = false;
                return;
            }

            // Ongoing cases open the edit page; all others open the detail page.
            if (caseItem.IsOngoing)
            {
                Page.NavigateTo(PageEnum.EditCase, caseItem);
            }
            else
            {
                Page.NavigateTo(PageEnum.CaseDetail, caseItem);
            }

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
                // OnApiCallCompleted, even when the response was not a success and no alert
                // appeared.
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
            // sees _searchText is "abc" and skips, so only "abc" is searched.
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

        private async void ShowFilterPopup()
        {
            // Ignored while a fetch is running or the filter page is already being opened.
            if (_showFilterPopupInProgress || IsBusy)
                return;

            _showFilterPopupInProgress = true;

            // Passes this view model as the listener with the shared filter list; the guard is
            // cleared when the navigation task completes.
            await Page.NavigateTo(PageEnum.CaseFilter, new Tuple<IFilterSelectionListener, List<Filter>>(this, _caseFilterList));

            _showFilterPopupInProgress = false;
        }

        private async Task GoToAddNewCaseScreen()
        {
            // IsBusy is held while navigating to the add-case page, so fetches, abuse reports and
            // the filter popup return early during that time.
            IsBusy = true;

            await Page.NavigateTo(PageEnum.AddCase);

            IsBusy = false;
        }

        private bool CanLoadMoreCaseList()
        {
            return _canLoadMoreCaseList;
        }

        private async Task ExecuteDeleteCase(Case caseItem)
        {
            // Nothing is sent if the user declines; otherwise OnApiCallCompleted runs after either
            // outcome.
            if (await Page.ShowConfirmAlert(AppResources.AppTitle, AppResources.ConfirmCaseDelete))
            {
                OnBeforeApiCall();

                var response = await _service.DeleteCase(caseItem.CaseID);

                if (response?.IsSuccess == true)
                {
                    // Single needs exactly one list entry with this CaseID, so the item must still
                    // be in the list when the delete succeeds.
                    CaseListToShow.Remove((CaseListToShow.Where(i => i.CaseID == caseItem.CaseID)).Single());

                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                else
                {
                    await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
                }

                OnApiCallCompleted();
            }
        }

        private void DisableMyCasePullToRefreshIndicatorUi()
        {
            // Writes only when the indicator is shown; storing false in Settings keeps it off for
            // view models created later.
            if (ShowPullToRefreshIndicator)
            {
                ShowPullToRefreshIndicator = false;
                Settings.ShowMyCasePullToRefreshIndicator = false;
            }
        }

        #endregion
    }
}
