/*
 * Runs a popup where the user picks exactly NoOfJurors jurors, from a paged list fetched through
 * _service, from a debounced text search, or from a random list it fills in automatically.
 * JurorListToShow is the collection the view shows, and _selectedJurorList holds the picks. After
 * each load, SetSelectedJurors marks the shown items whose JurorId matches a pick. Every load
 * drops jurors whose id is in the listener's avoid list. The listener gets the picks only when
 * their count matches exactly, after the popup is popped.
 */
using JuryApp.Core.Common;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JuryApp.Core.ViewModels
{
    public class PickJurorPopUpViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplies the ids to avoid and the plaintiff and defendant ids, and receives the final
        /// picks; the fetch and search paths call it without a null check, so it must be set.
        /// </summary>
        IJurorSelectionListener _jurorSelectionListener;
        public bool triggerSearch { get; private set; }
        public ObservableCollection<Juror> JurorListToShow { get; set; }
        /// <summary>
        /// Replaced rather than mutated by SetCaseRelatedData, OnJurorsFromPhoneContactsSelected
        /// and the automatic pick, so SelectedJurorList returns whichever list is current when it
        /// is read.
        /// </summary>
        List<Juror> _selectedJurorList = new List<Juror>();
        public List<Juror> SelectedJurorList => _selectedJurorList;

        bool _showNoJurorMessage;

        string _noJurorMessage;
        public string NoJurorMessage { get { return _noJurorMessage; } set { SetProperty(ref _noJurorMessage, value); } }

        public bool ShowNoJurorMessage { get { return _showNoJurorMessage; } set { SetProperty(ref _showNoJurorMessage, value); } }

        int _noOfJurors;
        string _search;

        /// <summary>
        /// The last page loaded successfully; it only moves on a successful response, so a failed
        /// load-more asks for the same page again.
        /// </summary>
        int _currentPage = 1;

        /// <summary>
        /// Read as the CanExecute of LoadMoreJurorCommand; set from the response total after a page
        /// load, and cleared after every non-empty search.
        /// </summary>
        bool _canLoadMoreJurorList;

        public string Search
        {
            get { return _search; }
            set
            {
                if (_search == value)
                    return;

                _search = value;
                triggerSearch = false;
                // Debounce: wait one second and search only if the text has not changed since, so
                // each keystroke does not hit the service. The search itself runs on the UI thread.
                Task.Run(async () =>
                {
                    var searchText = _search;
                    await Task.Delay(1000);
                    // If "ab" then "abc" are typed within a second, the first task finds "abc"
                    // here instead of "ab" and skips, so only "abc" is searched.
                    if (_search == searchText)
                        Device.BeginInvokeOnMainThread(async () => await PerformJurorSearchExecuted(_search));
                });
            }
        }

        public ICommand PerformJuroroSearchCommand { get; set; }
        public ICommand JuroroSelectedCommand { get; set; }
        public ICommand SaveJurorsCommand { get; set; }
        public ICommand PickJurorAutomaticallyCommand { get; set; }
        public ICommand LoadMoreJurorCommand { get; set; }

        /// <summary>
        /// Exact number of picks required; it caps manual selection and gates saving.
        /// </summary>
        public int NoOfJurors
        {
            get
            {
                return _noOfJurors;
            }
            set
            {
                _noOfJurors = value;
            }
        }

        public bool IsPrivateCase { get; set; }
        public bool IsPublicCase { get; set; }

        /// <summary>
        /// A null selectedJurorList is treated as empty; the first fetch waits for the view's first
        /// appearance.
        /// </summary>
        public PickJurorPopUpViewModel(IPage page, IJurorSelectionListener jurorSelectionListener, List<Juror> selectedJurorList,
                 int noOfJurors, bool isPrivateCase) : base(page)
        {
            JurorListToShow = new ObservableCollection<Juror>();
            _jurorSelectionListener = jurorSelectionListener;
            SetCaseRelatedData(selectedJurorList, noOfJurors, isPrivateCase);
            InitializeCommands();          
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            // Only the first appearance loads, so showing the popup again keeps the current list.
            if (IsFirstViewAppearing)
            {
                FetchJurorList(false);
            }
        }

        /// <summary>
        /// Picks with a JurorId are kept and appended after the contacts, and the contacts replace
        /// every pick that has no JurorId; the count is not checked here.
        /// </summary>
        public void OnJurorsFromPhoneContactsSelected(List<PhoneContact> phoneContacts)
        {
            var list = phoneContacts.Select(s => new Juror() { JurorName = s.PhoneContactName, Phone = s.PhoneContactNumber }).ToList();
            list.AddRange(_selectedJurorList.Where(j => j.JurorId.HasValue).ToList());
            _selectedJurorList = list;
        }

        /// <summary>
        /// async void, so callers cannot await the reload. A change of privacy changes the server
        /// filter and needs a fresh page 1; otherwise only the selection flags are cleared and
        /// applied again.
        /// </summary>
        public async void UpdateCaseRelatedData(List<Juror> list, int numOfJurors, bool isPrivateCase)
        {
            if (isPrivateCase != IsPrivateCase)
            {
                SetCaseRelatedData(list, numOfJurors, isPrivateCase);
                await FetchJurorList(false);
            }
            else
            {
                // deselect jurors in the list
                JurorListToShow.ForEach(j => j.IsSelected = false);
                SetCaseRelatedData(list, numOfJurors, isPrivateCase);
                SetSelectedJurors();
            }
        }

        #region Private Methods

        void InitializeCommands()
        {
            PerformJuroroSearchCommand = new Command<string>(async (searchText) =>
            {
                await PerformJurorSearchExecuted(searchText);
            }, (searchText) => true);

            JuroroSelectedCommand = new Command<Juror>((juror) =>
            {
                OnJurorSelected(juror);
            }, (juror) => true);

            SaveJurorsCommand = new Command(async () => { await OnSaveJuror(); });
            PickJurorAutomaticallyCommand = new Command(async () => { await ExecutePickJurorAutomaticallyAsync(); });
            LoadMoreJurorCommand = new Command(
                            async () => { await FetchJurorList(true); },
                            CanLoadMoreJurorList);
        }

        /// <summary>
        /// With isLoadMore false the list is cleared and page 1 is requested; with true, the next
        /// page is appended. With pages 1 and 2 loaded, load-more asks for page 3, and _currentPage
        /// becomes 3 on success.
        /// </summary>
        async Task FetchJurorList(bool isLoadMore)
        {
            if (IsBusy) return;

            OnBeforeApiCall();
            ShowNoJurorMessage = false;

            int currentPageToRequest = 1;

            if (isLoadMore)
            {
                currentPageToRequest = _currentPage + 1;
            }
            else
            {
                JurorListToShow.Clear();
            }

            // Booleans become 1 or 0; SetCaseRelatedData keeps the two flags opposite.
            var response = await _service.GetJurorList(currentPageToRequest, Convert.ToInt32(IsPrivateCase), Convert.ToInt32(IsPublicCase));

            if (response?.IsSuccess == true)
            {
                _currentPage = currentPageToRequest;

                if (response.Data != null && response.Data.Any())
                {
                    var userIdsToAvoid = _jurorSelectionListener.GetUserIdsToAvoidFromJurorList();

                    // A juror with no id is checked against the avoid list as -1.
                    foreach (var juror in response.Data.Where(j => !userIdsToAvoid.Contains(j.JurorId ?? -1)).ToList())
                    {
                        JurorListToShow.Add(juror);
                    }

                    // With a total of 45 and 20 per page, 40 shown gives true and 45 shown gives
                    // false.
                    _canLoadMoreJurorList = JurorListToShow.Count < response.Total;
                }
                else
                {
                    _canLoadMoreJurorList = false;
                }

                SetSelectedJurors();
                if (JurorListToShow == null || !JurorListToShow.Any())
                {
                    ShowNoJurorMessage = true;
                    NoJurorMessage = AppResources.NoJurors;
                }
            }
            else
            {
                // On failure, a first load leaves the list already cleared, and _currentPage stays
                // as it was.
                await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
            }
            OnApiCallCompleted();
        }

        /// <summary>
        /// Only sets flags and never clears them, so callers reset the flags first when picks
        /// shrink. It copies InvitationStatus from the pick, and OnJurorSelected uses that to block
        /// deselecting accepted jurors.
        /// </summary>
        void SetSelectedJurors()
        {
            if (_selectedJurorList != null)
            {
                for (var i = 0; i < _selectedJurorList.Count; i++)
                {
                    var juror = JurorListToShow.FirstOrDefault(x => x.JurorId == _selectedJurorList[i].JurorId);
                    if (juror != null)
                    {
                        juror.IsSelected = true;
                        juror.InvitationStatus = _selectedJurorList[i].InvitationStatus;
                    }
                }
            }
        }

        /// <summary>
        /// Empty text falls back to a page-1 fetch. Other text replaces the list with results that
        /// are not paged, which is why load-more is disabled at the end.
        /// </summary>
        async Task PerformJurorSearchExecuted(string searchText)
        {         
            if (string.IsNullOrEmpty(searchText))
            {
                await FetchJurorList(false);
            }
            else
            {
                OnBeforeApiCall();
                ShowNoJurorMessage = false;

                var response = await _service.SearchJurorList(searchText, Convert.ToInt32(IsPrivateCase), Convert.ToInt32(IsPublicCase));

                if (response?.IsSuccess == true)
                {
                    if (response.Data != null && response.Data.Any())
                    {
                        var userIdsToAvoid = _jurorSelectionListener.GetUserIdsToAvoidFromJurorList();
                        var list = response.Data.Where(j=> !userIdsToAvoid.Contains(j.JurorId?? -1)).ToList();

                        JurorListToShow.Clear();

                        foreach (var juror in list)
                        {
                            JurorListToShow.Add(juror);
                        }

                        SetSelectedJurors();
                    }
                    else
                    {
                        JurorListToShow.Clear();
                    }

                    if (JurorListToShow.Count == 0)
                    {
                        ShowNoJurorMessage = true;
                        NoJurorMessage = string.IsNullOrEmpty(searchText) ? AppResources.NoDefendants : AppResources.NoSearchResults;
                    }
                }
                else
                {
                    JurorListToShow.Clear();
                    // The alert is queued on the UI thread and not awaited.
                    Device.BeginInvokeOnMainThread(() => Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong));
                }
                _canLoadMoreJurorList = false;
                OnApiCallCompleted();
            }
        }

        /// <summary>
        /// Tapping toggles the juror. Accepted jurors cannot be deselected, and a juror is added
        /// only while picks are below NoOfJurors. With NoOfJurors 3 and three picks, a fourth tap
        /// shows EnoughJurorAddedMessage.
        /// </summary>
        void OnJurorSelected(Juror juror)
        {
            if (juror != null)
            {
                //Select  & de select jurors

                // if juror is already selected, de-select
                if (juror.IsSelected)
                {
                    if (juror.InvitationStatus == InvitationStatus.Accepted)
                    {
                        Page.ShowAlert(AppResources.AppTitle, AppResources.UnselecteAcceptedJurorError);
                    }
                    else
                    {
                        var juryItem = JurorListToShow.FirstOrDefault(x => x.JurorId == juror.JurorId);
                        if (juryItem != null)
                        {
                            juryItem.IsSelected = false;
                        }
                        // Removal matches by id, so a pick held as a different object from the
                        // tapped item is still removed.
                        _selectedJurorList.RemoveAll(j => j.JurorId == juror.JurorId);
                    }
                }
                else
                {
                    if (_selectedJurorList.Count < NoOfJurors)
                    {
                        juror.IsSelected = true;
                        _selectedJurorList.Add(juror);

                        // Also flags the shown item when it is a different instance; Single throws
                        // unless exactly one shown item has this id.
                        JurorListToShow.Single(x => x.JurorId == juror.JurorId).IsSelected = true;
                    }
                    else
                    {
                        Page.ShowAlert(AppResources.AppTitle, AppResources.EnoughJurorAddedMessage);
                    }
                }
            }
        }

        /// <summary>
        /// The popup is popped before the listener is notified. With NoOfJurors 5 and 3 picked, the
        /// alert asks for 2 more.
        /// </summary>
        async Task OnSaveJuror()
        {
            if (_selectedJurorList.Count == NoOfJurors)
            {
                await PopupNavigation.Instance.PopAsync();
                _jurorSelectionListener.OnJurorsSelected(_selectedJurorList);
            }
            else
            {
                int remainingJurors = NoOfJurors - _selectedJurorList.Count;
                await Page.ShowAlert(AppResources.AppTitle, "Please select " + remainingJurors + " more juror to continue.");
            }
        }

        /// <summary>
        /// Refused if any pick has already accepted. Otherwise the list and picks are cleared, and
        /// the first NoOfJurors of the filtered random list are selected while the rest are shown
        /// unselected. With NoOfJurors 3 and 5 returned, the first 3 become the picks; with only 2
        /// returned, both are picked and saving still asks for 1 more.
        /// </summary>
        async Task ExecutePickJurorAutomaticallyAsync()
        {
            try
            {
                if (_selectedJurorList?.Any(j => j.InvitationStatus == InvitationStatus.Accepted) == true)
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.AutoJurorSelectionValidationError);
                    return;
                }

                OnBeforeApiCall();

                JurorListToShow.Clear();
                _selectedJurorList = new List<Juror>();

                // -1 is sent when there is no listener.
                int plaintifId = _jurorSelectionListener?.GetPlaintiffId() ?? -1;
                int defendantId = _jurorSelectionListener?.GetDefendantId() ?? -1;

                var response = await _service.GetRandomJurorList(plaintifId, defendantId, Convert.ToInt32(IsPrivateCase), Convert.ToInt32(IsPublicCase));

                if (response?.IsSuccess == true)
                {
                    if (response.Data != null && response.Data.Any())
                    {
                        var userIdsToAvoid = _jurorSelectionListener.GetUserIdsToAvoidFromJurorList();
                        var list = response.Data.Where(j => !userIdsToAvoid.Contains(j.JurorId ?? -1)).ToList();

                        int count = 0;
                        foreach (var juror in list)
                        {
                            juror.IsSelected = count < NoOfJurors;
                            JurorListToShow.Add(juror);
                            count++;
                        }

                        // Math.Min keeps GetRange in bounds when fewer jurors than NoOfJurors come
                        // back.
                        _selectedJurorList = JurorListToShow.ToList().GetRange(0, Math.Min(NoOfJurors, JurorListToShow.Count));
                    }
                }
                else
                {
                    await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                OnApiCallCompleted();
            }
        }

        bool CanLoadMoreJurorList()
        {
            return _canLoadMoreJurorList;
        }

        #endregion

        /// <summary>
        /// A null list becomes empty, and IsPublicCase is always the negation of IsPrivateCase.
        /// </summary>
        void SetCaseRelatedData(List<Juror> selectedJurorList, int noOfJurors, bool isPrivateCase)
        {
            _selectedJurorList = selectedJurorList ?? new List<Juror>();
            NoOfJurors = noOfJurors;
            IsPrivateCase = isPrivateCase;
            IsPublicCase = !IsPrivateCase;

        }
    }
}
