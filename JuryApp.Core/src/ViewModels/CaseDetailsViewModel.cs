/*
 * Loads and shows one case. It starts from the case passed in, which may be little more than an
 * id. When the user is logged in, the case is fetched from the service, swapped in, the document
 * list is rebuilt, and a change is raised for each property computed from the case. A foreground
 * fetch uses the busy hooks, and on failure it shows an alert and pops the page. A background
 * fetch only shows an error text in the document progress area when it fails. The edit, report
 * abuse, open document and clarification actions all return early while IsBusy is set. The shared
 * IsMyCaseRefreshRequired flag, set after an abuse report, makes a later appearance fetch again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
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
    public class CaseDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Id given to the constructor. When set, the first appearance fetches by it in foreground
        /// mode, and later refreshes use it before the shown case's CaseID.
        /// </summary>
        private int? _caseIdToFetch;

        private Case _case;

        private bool _isLoadingDocuments;

        private string _documentProgressMessage;

        private bool _showDocumentProgress;

        public bool IsAbuseFlagVisible => Settings.IsLoggedIn;

        public int? CurrentUserId => JuryAppSettings.SharedInstance.LogedInUser?.UserID;

        /// <summary>
        /// True only when the signed-in user has a juror entry with a vote for the plaintiff role.
        /// A null case, a null list or no match all give false through the == true comparison.
        /// </summary>
        public bool IsVotedPlaintiff => Case?.JurorList?.Any(j => j.JurorId == CurrentUserId && j.VoteToUserRole == (int)UserRoles.Plaintiff) == true;

        public bool IsVotedDefendant => Case?.JurorList?.Any(j => j.JurorId == CurrentUserId && j.VoteToUserRole == (int)UserRoles.Defendant) == true;

        /// <summary>
        /// Null when the current user has no juror entry, and also when the case or its juror list
        /// is null.
        /// </summary>
        public string CurrentJurorRetribution => Case?.JurorList?.FirstOrDefault(j => j.JurorId == CurrentUserId)?.Retribution;

        /// <summary>
        /// Both colours are read from application resources by key. A missing key or a value that
        /// is not a Color throws here.
        /// </summary>
        public Color VotedPlaintiffFieldColor => IsVotedPlaintiff ? (Color)Application.Current.Resources["YellowBorderColor"] : (Color)Application.Current.Resources["BlueBorderColor"];

        public Color VotedDefendantFieldColor => IsVotedDefendant ? (Color)Application.Current.Resources["YellowBorderColor"] : (Color)Application.Current.Resources["BlueBorderColor"];

        public string VotedPlaintiffImage => IsVotedPlaintiff ? "icn_votes" : "btn_check";

        public string VotedDefendantImage => IsVotedDefendant ? "icn_votes" : "btn_check";

        public Case Case
        {
            get { return _case; }
            private set { SetProperty(ref _case, value); }
        }

        /// <summary>
        /// Reads Case with no null check. Case is never null: the constructor puts an empty Case in
        /// place of null, and fetches assign only non-null data.
        /// </summary>
        public bool IsUserJuror => Case.IsCurrentUserJuror;

        public bool IsLoadingDocuments
        {
            get
            {
                return _isLoadingDocuments;
            }

            // ShowDocumentList is computed from this flag, so its change is raised here as well.
            set
            {
                SetProperty(ref _isLoadingDocuments, value);
                OnPropertyChanged(nameof(ShowDocumentList));
            }
        }

        public string DocumentProgressMessage
        {
            get
            {
                return _documentProgressMessage;
            }

            set
            {
                SetProperty(ref _documentProgressMessage, value);
            }
        }

        public bool ShowDocumentProgress
        {
            get
            {
                return _showDocumentProgress;
            }

            set
            {
                SetProperty(ref _showDocumentProgress, value);
            }
        }

        /// <summary>
        /// SetDcoumentList replaces this collection with a new instance rather than clearing it,
        /// which is why that method raises CaseDocumentList itself.
        /// </summary>
        public ObservableCollection<Document> CaseDocumentList { get; set; } = new ObservableCollection<Document>();

        /// <summary>
        /// False while documents are still loading, even if the passed case already holds some. The
        /// progress state shows instead.
        /// </summary>
        public bool ShowDocumentList => CaseDocumentList.Count > 0 && !IsLoadingDocuments;

        /// <summary>
        /// Edit is offered only for a case that is not blocked for view-edit and not past. A
        /// non-juror always qualifies; a juror qualifies only after accepting. Example:
        /// PreventViewEditCase false, IsPast false and a juror with status Accepted give true. The
        /// same juror with any other status gives false. A null Case gives false.
        /// </summary>
        public bool CanShowEditCase => Case?.PreventViewEditCase == false && Case?.IsPast == false && (Case?.IsCurrentUserJuror == false || IsCurrentJurorAcceptedCase());

        public bool CanShowClarification => Settings.IsLoggedIn;

        public ICommand EditCaseCommand { get; set; }

        public ICommand ReportAbuseCommand { get; set; }

        public ICommand OpenDocumentCommand { get; set; }

        public ICommand ClarificationCommand { get; set; }

        /// <summary>
        /// A passed case with at least one document starts in the loading state, and only that
        /// state makes a later background fetch show its loading message. A null caseDetail becomes
        /// an empty Case.
        /// </summary>
        public CaseDetailsViewModel(IPage page, Case caseDetail, int? caseId) : base(page)
        {
            EditCaseCommand = new Command<object>(caseItem => GoToEditCaseScreen((Case)caseItem), caseItem => CanExecuteCommand());
            ReportAbuseCommand = new Command(
                async () => await ExecuteReportAbuse(),
                () => CanExecuteCommand());
            OpenDocumentCommand = new Command<Document>(
                doc => OpenDocument(doc),
                doc => CanExecuteCommand());

            ClarificationCommand = new Command(() => ClarificationCommandExecuted(),
                () => CanExecuteCommand());

            IsLoadingDocuments = caseDetail?.CaseDocuments?.Count > 0;
            Case = caseDetail ?? new Case();
            _caseIdToFetch = caseId;
        }

        /// <summary>
        /// Logged-out users never trigger a fetch. For a logged-in user, the first appearance
        /// fetches once. It runs in foreground mode when an id was passed, and otherwise in
        /// background mode with the passed case's CaseID. Later appearances fetch only when
        /// IsMyCaseRefreshRequired is set. Fetches run on the thread pool and are not awaited, so
        /// this returns before any data arrives.
        /// </summary>
        public override void OnViewAppearingAsync()
        {
            if (!Settings.IsLoggedIn)
            {
                // No fetch follows, so the passed-in documents are shown as they are.
                IsLoadingDocuments = false;
                SetDcoumentList(Case);
                base.OnViewAppearing();
                return;
            }

            if (IsFirstViewAppearing)
            {
                if (_caseIdToFetch.HasValue)
                {
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        await FetchCaseDetails(_caseIdToFetch);
                    });
                }
                else
                {
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        await FetchCaseDetails(Case?.CaseID, true);
                    });
                }
            }
            else if (JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired)
            {
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await FetchCaseDetails(_caseIdToFetch ?? Case?.CaseID);
                });
            }

            IsFirstViewAppearing = false;

            base.OnViewAppearing();
        }

        public void RefreshCaseDetails(int caseId)
        {
            System.Threading.Tasks.Task.Run(async () =>
            {
                await FetchCaseDetails(caseId, true);
            });
        }

        /// <summary>
        /// Refresh requests for any case other than the one shown are ignored.
        /// </summary>
        public void RefreshJurorList(int caseId)
        {
            if (Case.CaseID == caseId)
            {
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await FetchCaseDetails(caseId, true);
                });
            }
        }

        /// <summary>
        /// A null id returns at once, with no progress, alert or busy change.
        /// </summary>
        private async System.Threading.Tasks.Task FetchCaseDetails(int? caseId, bool isBackgroundFetch = false)
        {
            if (!caseId.HasValue)
            {
                return;
            }

            if (isBackgroundFetch)
            {
                // Background mode skips the busy hooks. It shows the loading message only if the
                // constructor put the view in the loading state.
                ShowDocumentFetchProgressMeaageIfRequired();
            }
            else
            {
                OnBeforeApiCall();
            }

            var response = await _service.GetCaseDetail(caseId.Value);

            // The loading state ends whatever the outcome, so after a success ShowDocumentList can
            // become true.
            IsLoadingDocuments = false;
            ShowDocumentProgress = false;

            if (response?.IsSuccess == true && response?.Data != null)
            {
                Case = response.Data;
                SetDcoumentList(response.Data);
                // Computed properties raise no change of their own, so each is announced after
                // Case is replaced.
                NotifyCaseRelatedPropertiesChanged();
            }
            else if (isBackgroundFetch)
            {
                // A background failure keeps the screen and the passed case and documents. It only
                // turns the progress area into an error text.
                ShowDocumentProgress = true;
                DocumentProgressMessage = AppResources.FetchDocumentListError;
            }
            else
            {
                // A foreground failure alerts the user and leaves the page.
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SomethingWentWrong);
                await Page.PopPage();
            }

            // Pairs with the OnBeforeApiCall above, which ran only in foreground mode.
            if (!isBackgroundFetch)
            {
                OnApiCallCompleted();
            }
        }

        private void SetDcoumentList(Case caseDetail)
        {
            // A case with null or empty CaseDocuments gives an empty list, so ShowDocumentList
            // turns false.
            CaseDocumentList = new ObservableCollection<Document>();

            if (caseDetail.CaseDocuments?.Any() == true)
            {
                foreach (var item in caseDetail.CaseDocuments)
                {
                    CaseDocumentList.Add(item);
                }
            }

            OnPropertyChanged(nameof(CaseDocumentList));
            OnPropertyChanged(nameof(ShowDocumentList));
        }

        private void ShowDocumentFetchProgressMeaageIfRequired()
        {
            // The loading message appears only when documents were expected from the passed case.
            if (IsLoadingDocuments)
            {
                DocumentProgressMessage = AppResources.LoadingDocumentList;
                IsLoadingDocuments = true;
                ShowDocumentProgress = true;
            }
        }

        /// <summary>
        /// The IsBusy check and the reset in finally make a second tap return at once while this
        /// runs.
        /// </summary>
        private void GoToEditCaseScreen(Case caseDetail)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                // Created a clone of Case. We will not pass the same reference as changes will take place at the Edit Screen as well.
                var caseClone = JsonConvert.DeserializeObject<Case>(JsonConvert.SerializeObject(caseDetail));
                Page.NavigateTo(PageEnum.EditCase, caseClone);
            }
            catch (Exception e)
            {
                Logger.Error("Ooops! Something went wrong while Processing GoToEditCaseScreen. Exception: {0}", e.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async System.Threading.Tasks.Task ExecuteReportAbuse()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                OnBeforeApiCall();
                // Sends the opposite of the current abuse flag, so each report toggles it. The
                // local flag flips only after the service reports success.
                var response = await _service.ReportAbuseCase(Case.CaseID, !Case.IsAbusive);
                if (response?.IsSuccess == true)
                {
                    Case.IsAbusive = !Case.IsAbusive;
                    // Setting the shared flag makes the next appearance of this screen fetch the
                    // case again.
                    JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired = true;
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                else
                {
                    // A null response falls back to the generic error text.
                    await Page.ShowAlert(AppResources.AppTitle, response?.Message ?? AppResources.SomethingWentWrong);
                }
                OnApiCallCompleted();
            }
            catch (Exception e)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteReportAbuse. Exception: {0}", e.ToString());
            }
            finally
            {
                IsBusy = false;
                OnApiCallCompleted();
            }

        }

        private void OpenDocument(Document doc)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                // Only the document's path is handed to the page. A null doc throws here, and the
                // exception is logged.
                Page.OpenDocument(doc.DocumentPath);
            }
            catch (Exception e)
            {
                Logger.Error("Ooops! Something went wrong while Processing OpenDocument. Exception: {0}", e.ToString());
            }
            finally
            {
                IsBusy = false;
                OnApiCallCompleted();
            }
        }

        private void ClarificationCommandExecuted()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                // Passes the shown case instance itself, unlike the edit path, which sends a JSON
                // copy.
                Page.NavigateTo(PageEnum.Clarification, _case);
            }
            catch (Exception e)
            {
                Logger.Error("Ooops! Something went wrong while Processing ClarificationCommandExecuted. Exception: {0}", e.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool IsCurrentJurorAcceptedCase()
        {
            // True only for an entry of the signed-in user whose invitation status is Accepted.
            // Any other status, or no entry, gives false.
            return Case?.JurorList?.Any(j => j.JurorId == JuryAppSettings.SharedInstance.LogedInUserId 
                                        && j.InvitationStatus == InvitationStatus.Accepted) == true;
        }

        private void NotifyCaseRelatedPropertiesChanged()
        {
            OnPropertyChanged(nameof(CanShowEditCase));
            OnPropertyChanged(nameof(IsUserJuror));
            OnPropertyChanged(nameof(IsVotedPlaintiff));
            OnPropertyChanged(nameof(IsVotedDefendant));
            OnPropertyChanged(nameof(CurrentJurorRetribution));
            OnPropertyChanged(nameof(VotedPlaintiffFieldColor));
            OnPropertyChanged(nameof(VotedDefendantFieldColor));
            OnPropertyChanged(nameof(VotedPlaintiffImage));
            OnPropertyChanged(nameof(VotedDefendantImage));
            OnPropertyChanged(nameof(ShowDocumentList));
        }
    }
}
