/*
 * Shows a pickable list of defendants in a popup and hands the chosen one back to a listener. The
 * first appearance loads page 1 from the service; scrolling to the end appends the next page,
 * while a search replaces the list with unpaged results. Every load drops IDs the listener asks to
 * avoid and then reapplies the remembered selected ID. A choice therefore survives reloads and can
 * name an item that has not arrived yet. Tapping an item moves the single IsSelected flag to it,
 * and Save closes the popup and passes the chosen defendant to the listener.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace JuryApp.Core.ViewModels
{
	public class DefendantSelectionPopUpViewModel : BaseViewModel
	{
        #region Properties

        /// <summary>
        /// The defendant chosen in the current list; Save needs it to be non-null.
        /// </summary>
        private Defendant _selectedDefendant;
        /// <summary>
        /// The remembered ID, set from the constructor, by UpdateSelectedDefendantId or by a tap;
        /// it outlives list reloads and is matched against each newly loaded list.
        /// </summary>
        private int? _selectedDefendentId;
        private bool _showNoDefendantMessage;
        private string _noDefendantMessage;
        /// <summary>
        /// Supplies the user IDs to leave out of every list and receives the saved choice; it must
        /// be non-null, since every successful non-empty load and every Save call it.
        /// </summary>
        private IDefendarSelectionListener _defendantSelectionListener;

        public ObservableCollection<Defendant> DefendantListToShow { get; set; }

        public string NoDefendantMessage
        {
            get { return _noDefendantMessage; }
            set { SetProperty(ref _noDefendantMessage, value); }
        }

        public bool ShowNoDefendantMessage
        {
            get { return _showNoDefendantMessage; }
            set { SetProperty(ref _showNoDefendantMessage, value); }
        }

        /// <summary>
        /// Number of the last page loaded successfully; it moves only when a page request succeeds.
        /// </summary>
        private int _currentPage = 1;
        /// <summary>
        /// Backs CanLoadMoreDefendantList, the CanExecute of LoadMoreDefendantCommand; searches set
        /// it to false because their results come in one piece.
        /// </summary>
        private bool _canLoadMoreDefendantList;

        /// <summary>
        /// This is the search command for the search bar at the top of the screen, where defendants can be search by their name or defendant ID
        /// </summary>
        public ICommand PerformDefendantSearchCommand { get; set; }

        /// <summary>
        /// This command is called when any of the defendant is pressed from the defendants list
        /// </summary>
        public ICommand DefendantSelectedCommand { get; set; }

        /// <summary>
        /// Called when the Defendant has been selected and user presses Done
        /// </summary>
        public ICommand SaveDefendantCommand { get; set; }

        /// <summary>
        /// Command called wheneber User scrolls down to end of the DefendantList, so that next set of Defendants can be loaded
        /// </summary>
        public ICommand LoadMoreDefendantCommand { get; set; }

        public string _search { get; private set; }

        public bool triggerSearch { get; private set; }

        #endregion

        #region Constructors

        public DefendantSelectionPopUpViewModel(IPage page, IDefendarSelectionListener defendarSelectionListener, int? selectedDefendentId) : base(page)
        {
            DefendantListToShow = new ObservableCollection<Defendant>();
            _defendantSelectionListener = defendarSelectionListener;
            _selectedDefendentId = selectedDefendentId;
            InitializeCommands();
        }

        #endregion

        #region Public

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();

            // Loads only on the first appearance, so returning to the popup keeps the current
            // list, page and selection.
            if (IsFirstViewAppearing)
            {
                FetchDefendantList(false);
            }
        }

        public void UpdateSelectedDefendantId(int? defendantID)
        {
            this._selectedDefendentId = defendantID;
            // A null id clears the flag in the list and the kept choice, so Save asks for one.
            if (!defendantID.HasValue)
            {
                _selectedDefendant = null;
                Defendant currentlySelectedDefendant = this.DefendantListToShow.FirstOrDefault(d => d.IsSelected);
                if(currentlySelectedDefendant!=null)
                {
                    currentlySelectedDefendant.IsSelected = false;
                }
            }
            else {
                // Selects the matching item if it is already loaded; otherwise the ID waits for a
                // later load to apply it.
                SetSelectedDefendant();
            }
        }
        #endregion

        #region Private

        void InitializeCommands()
        {
            PerformDefendantSearchCommand = new Command<string>(async (searchText) => await PerformDefendantSearchExecuted(searchText), (searchText) => true);

            DefendantSelectedCommand = new Command<Defendant>((defendant) => OnDefendantSelected(defendant), (defendant) => true);

            SaveDefendantCommand = new Command(async () => await OnSaveDefendant());

            LoadMoreDefendantCommand = new Command(async () => await FetchDefendantList(true), CanLoadMoreDefendantList);
        }

        // We want to start our search once the user stops typing. To do this, we want to check for any new text after some time elapses.
        public string Search
        {
            get
            {
                return this._search;
            }
            set
            {
                // An unchanged value starts no new wait and no search.
                if (this._search == value)
                {
                    return;
                }

                this._search = value;
                this.triggerSearch = false;

                // Debounce: wait 1000 ms and search only if the text has not changed since. For
                // example, typing "sm" then "smi" within a second runs one search, for "smi". The
                // wait runs off the UI thread; the search itself runs on it.
                Task.Run(async () =>
                {
                    var searchText = this._search;
                    await Task.Delay(1000);

                    if (this._search == searchText)
                    {
                        // The search reads _search again on the main thread, so it uses whatever
                        // text is current when it runs.
                        Device.BeginInvokeOnMainThread(async () => await PerformDefendantSearchExecuted(this._search));
                    }
                });
            }
        }

        private async Task PerformDefendantSearchExecuted(string searchText)
        {
            if (IsBusy)
                return;

            // Clearing the box reloads page 1 as a fresh list, which also restarts paging.
            if (string.IsNullOrEmpty(searchText))
            {
                await FetchDefendantList(false);
            }
            else
            {
                OnBeforeApiCall();
                ShowNoDefendantMessage = false;

                DefendantListResponse response = await this._service.SearchDefendantList(searchText);

                if (response?.IsSuccess == true)
                {

                    if (response.Data != null && response.Data.Any())
                    {
                       // IDs from the listener are removed from the results, and a null
                       // DefendantId is looked up as -1. Example: avoid list {5} with results 3, 5
                       // and null leaves 3 and the null-ID defendant, unless -1 is in the list.
                       List<int> userIdsToAvoid = _defendantSelectionListener.UserIdsToAvoidFromDefendantList();
                       var responseToShow = response.Data.Where(d => !userIdsToAvoid.Contains(d.DefendantId ?? -1)).ToList();

                        // The list is replaced rather than appended, then the remembered ID is
                        // reapplied to the new items.
                        DefendantListToShow.Clear();
                        foreach (var Defendant in responseToShow)
                            DefendantListToShow.Add(Defendant);

                        SetSelectedDefendant();
                    }
                    else
                    {
                        ShowNoDefendantMessage = true;
                        NoDefendantMessage = string.IsNullOrEmpty(searchText) ? AppResources.NoDefendants : AppResources.NoSearchResults;
                        DefendantListToShow.Clear();
                    }
                }
                else
                {
                    DefendantListToShow.Clear();
                    // Reached when the call fails or brings no response at all.
                    await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
                }

                // Search results are not paged, so scrolling to the end after a search loads
                // nothing more.
                _canLoadMoreDefendantList = false;

                OnApiCallCompleted();
            }
        }

        void OnDefendantSelected(Defendant defendant)
        {
            if (defendant != null)
            {
                // The previous choice is found by ID in the current list; after a reload it may be
                // absent, and then there is nothing to clear.
                if (_selectedDefendant != null)
                {
                    var lastSelectedDefendantInList = this.DefendantListToShow.FirstOrDefault(x => x.DefendantId == this._selectedDefendant.DefendantId);
                    if (lastSelectedDefendantInList != null)
                    {
                        lastSelectedDefendantInList.IsSelected = false;
                    }
                }
                _selectedDefendant = defendant;
                _selectedDefendentId = defendant.DefendantId;
                // Single requires exactly one loaded item with this ID and throws
                // InvalidOperationException for none or several. Callers pass items taken from
                // this list.
                var currentlySelectedDefendantInList = this.DefendantListToShow.Single(x => x.DefendantId == this._selectedDefendant.DefendantId);
                currentlySelectedDefendantInList.IsSelected = true;
            }
        }

        async Task OnSaveDefendant()
        {
            if (_selectedDefendant != null)
            {
                // Closes the popup first and only then notifies the listener.
                await PopupNavigation.Instance.PopAsync();
                _defendantSelectionListener.OnDefendantSelected(_selectedDefendant);
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SelectDefendantQuery);
            }
        }

        private async Task FetchDefendantList(bool isLoadMore)
        {
            OnBeforeApiCall();

            ShowNoDefendantMessage = false;

            int currentPageToRequest = 1;

            // Example: with pages 1 and 2 loaded, _currentPage is 2 and load-more requests page 3;
            // a plain load clears the list and requests page 1.
            if (isLoadMore)
            {
                currentPageToRequest = this._currentPage + 1;
            }
            else
            {
                DefendantListToShow.Clear();
            }

            DefendantListResponse response = await this._service.GetDefendantList(currentPageToRequest);

            if (response?.IsSuccess == true)
            {
                // The page number is stored only on success, so a failed load-more retries the
                // same page next time.
                this._currentPage = currentPageToRequest;
                if (response.Data!=null && response.Data.Any())
                {
                    List<int> userIdsToAvoid = _defendantSelectionListener.UserIdsToAvoidFromDefendantList();
                    var newResponseDataToShow = response.Data.Where(d => !userIdsToAvoid.Contains(d.DefendantId ?? -1)).ToList();

                    foreach (var Defendant in newResponseDataToShow)
                        DefendantListToShow.Add(Defendant);

                    // More pages remain while fewer items are shown than the server's Total: with
                    // Total 45 and 20 shown, 20 < 45 keeps load-more allowed. An empty page stops
                    // further loads.
                    this._canLoadMoreDefendantList = DefendantListToShow.Count < response.Total;
                }
                else
                {
                    this._canLoadMoreDefendantList = false;
                }

                SetSelectedDefendant();

                // The no-defendants message shows only when the whole list is empty, not when a
                // later page adds nothing.
                if (DefendantListToShow == null || !DefendantListToShow.Any())
                {
                    ShowNoDefendantMessage = true;
                    NoDefendantMessage = AppResources.NoDefendants;
                }
            }
            else
            {
                // On failure the list and paging fields keep their values; the alert uses the
                // server message when there is one.
                await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
            }

            OnApiCallCompleted();
        }

        private void SetSelectedDefendant()
        {
            // A null ID makes this lifted comparison false, so nothing is selected. An ID that
            // matches no loaded item passes null to OnDefendantSelected, which ignores it.
            if (_selectedDefendentId>=-1)
            {
                OnDefendantSelected(this.DefendantListToShow.FirstOrDefault(x => x.DefendantId == this._selectedDefendentId));
            }
        }

        private bool CanLoadMoreDefendantList()
        {
            return _canLoadMoreDefendantList;
        }

		#endregion
	}
}
