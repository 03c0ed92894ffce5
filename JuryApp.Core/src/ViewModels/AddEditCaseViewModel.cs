/*
 * View model behind a screen that creates a new case or edits an existing one. The constructor
 * chooses the mode: a missing case builds a fresh Case with the logged-in user as plaintiff, while
 * a given case is shown at once and, if it has an id, reloaded from the service on first
 * appearance. Bound properties are derived from Case and from the current user's role on it.
 * Commands change Case in place, and saving runs ValidateCaseDetails, then CallAddCaseApi or
 * CallEditCaseApi, then UploadDocument for documents not yet on the server. DocumentListToShow
 * mirrors Case.CaseDocuments, _deletedDocumentIds collects removed saved documents, and OldTime
 * holds the loaded voting time for the edit request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JuryApp.Core.ViewModels
{
    public class AddEditCaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Format for MinVotingDate, which is set from DateTime.Now in the constructor, in add mode
        /// and on every edit-mode refresh.
        /// </summary>
        private const string _dateTimeFmt = "MM/dd/yyyy";

        private Case _case;
        private string _minVotingDate;
        private bool _isJuror;
        private bool _isEdit;
        private bool _isPlaintiffEdit;
        private string _pageTitle;
        private string _dateString;
        private UserRoles? _currentJurorVote;
        private string _currentJurorRetribution;
        private IFirebaseAnalytics eventTracker;
        private ObservableCollection<Juror> _jurorListToShow;
        private int _jurorViewHeight;
        /// <summary>
        /// Voting time as it was when the case was loaded. CallEditCaseApi compares it with
        /// Case.TimeFrame to decide whether the time must be re-extended and converted to UTC.
        /// </summary>
        DateTime OldTime;
        private bool _isChangedValues;
        private ObservableCollection<Document> _documentListToShow;
        /// <summary>
        /// Builds the user ids that the juror picker must not offer: the logged-in user, the
        /// defendant and the plaintiff. Each party is added once, even when one of them is the
        /// logged-in user. Example: logged-in user 7 is plaintiff 7 and defendant is 9, giving [7,
        /// 9]; with no defendant yet, only [7].
        /// </summary>
        public List<int> GetUserIdsToAvoidFromJurorList()
        {
            var userIdsToAvoidFromJurorList = new List<int>();
            int? loggedInUserId = null;
            if (JuryAppSettings.SharedInstance?.LogedInUser?.UserID != null)
            {
                loggedInUserId = JuryAppSettings.SharedInstance.LogedInUser.UserID;
                userIdsToAvoidFromJurorList.Add(loggedInUserId.Value);
            }

            if (Case.DefendantID != null && Case.DefendantID != loggedInUserId)
            {
                userIdsToAvoidFromJurorList.Add(Case.DefendantID.Value);
            }

            // PlaintiffID is not nullable, so it is added whenever it differs from the logged-in
            // id. That includes the case where no user is logged in and loggedInUserId is null.
            if (Case.PlaintiffID != loggedInUserId)
            {
                userIdsToAvoidFromJurorList.Add(Case.PlaintiffID);
            }

            return userIdsToAvoidFromJurorList;
        }


        /// <summary>
        /// Central model for the screen. The private setter raises change notifications for every
        /// property derived from the case, so a new case refreshes the whole view at once.
        /// </summary>
        public Case Case
        {
            get
            {
                // Every read of Case, including reads by bindings and by this class, sets
                // IsChangedValues to true. SetScreenInEditMode resets it afterwards.
                IsChangedValues = true;
                return _case;
            }
            private set
            {
                SetProperty(ref _case, value);
                OnCaseDocumentsChanged();
                OnPropertyChanged(nameof(DefendantName));
                OnPropertyChanged(nameof(JuroroVisible));
                OnPropertyChanged(nameof(IsPrivateCase));
                OnPropertyChanged(nameof(IsJurorListVisible));
                OnPropertyChanged(nameof(IsUserDefendant));
                OnPropertyChanged(nameof(IsUserJuror));
                OnPropertyChanged(nameof(IsUserPlaintiff));
                OnPropertyChanged(nameof(CaseDocumentsPresent));
                OnPropertyChanged(nameof(ShowAddCaseFrame));
                OnPropertyChanged(nameof(JurorListToShow));
            }
        }


        /// <summary>
        /// Shows the defendant's name or phone from the model. When both are blank it shows the
        /// localized Select prompt, so the field works as a picker button.
        /// </summary>
        public string DefendantName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Case?.DefendantNameOrPhone))
                {
                    return Case.DefendantNameOrPhone;
                }
                else
                {
                    return AppResources.Select;
                }
            }
            // Only the name is written here. The getter reads DefendantNameOrPhone, so the
            // displayed text depends on how the model combines name and phone.
            set
            {
                Case.DefendantName = value;
                OnPropertyChanged(nameof(DefendantName));
            }
        }

        /// <summary>
        /// Adds a picked document to both the model list and the display list so they stay in step.
        /// When the display list does not exist yet, both collections are created first, which also
        /// replaces whatever Case.CaseDocuments held.
        /// </summary>
        public void AddCaseDocument(Document document)
        {
            if (DocumentListToShow == null)
            {
                Case.CaseDocuments = new ObservableCollection<Document>();
                DocumentListToShow = new ObservableCollection<Document>();
            }
            Case.CaseDocuments.Add(document);
            DocumentListToShow.Add(document);
            OnCaseDocumentsChanged();
        }

        public string MinVotingDate
        {
            get
            {
                return _minVotingDate;
            }
            private set
            {
                SetProperty(ref _minVotingDate, value);
            }
        }

        private float _totlaSize;

        /// <summary>
        /// Running sum of document FileSize values. It is set from loaded documents in
        /// SetScreenInEditMode and reduced when a document is deleted. AddCaseDocument does not add
        /// to it.
        /// </summary>
        public float TotalSize
        {
            get { return _totlaSize; }
            set { SetProperty(ref _totlaSize, value); }
        }


        public string Defendant
        {
            get
            {
                return AppResources.Defendant;
            }
        }


        /// <summary>
        /// True when the case has at least one juror in JurorList.
        /// </summary>
        public bool JuroroVisible
        {
            get
            {
                if (Case.JurorList.Count <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Each read builds a new collection from one per-role list: plaintiffs get
        /// PlaintiffJurorList, everyone else DefendantJurorList. The setter stores into a field
        /// that this getter never reads.
        /// </summary>
        public ObservableCollection<Juror> JurorListToShow
        {
            get
            {
                if(!Case.IsCurrentUserPlaintiff)
                    return new ObservableCollection<Juror>(Case.DefendantJurorList);

                return new ObservableCollection<Juror>(Case.PlaintiffJurorList);
            }
            set
            {
                SetProperty(ref _jurorListToShow, value);
            }
        }

        public ObservableCollection<Document> DocumentListToShow
        {
            get
            {
                return _documentListToShow;
            }
            set
            {
                SetProperty(ref _documentListToShow, value);
            }
        }

        public bool IsPrivateCase
        {
            get
            {
                return Case.IsPrivateCase;
            }
            // Writes straight through to the model. It then notifies the check images and border
            // colors, because they are computed from this value.
            set
            {
                Case.IsPrivateCase = value;
                OnPropertyChanged(nameof(IsPrivateCase));
                OnPropertyChanged("PrivateCaseFieldColor");
                OnPropertyChanged("PublicCaseFieldColor");
                OnPropertyChanged("PublicCaseImage");
                OnPropertyChanged("PrivateCaseImage");
            }
        }


        /// <summary>
        /// Ids of saved documents the user removed during this edit. CallEditCaseApi sends them to
        /// the service. Unsaved local documents never enter this list.
        /// </summary>
        private readonly List<int> _deletedDocumentIds = new List<int>();
        /// <summary>
        /// Dirty flag for the form. The Case and CurrentJurorRetribution getters set it on read,
        /// OnSelectJurorVote sets it on a new vote, and SetScreenInEditMode clears it after
        /// loading.
        /// </summary>
        public bool IsChangedValues
        {
            get
            {
                return _isChangedValues;
            }
            set
            {
                SetProperty(ref _isChangedValues, value);
            }
        }

        public bool IsJurorListVisible
        {
            get
            {
                return Case?.JurorList?.Any() == true;
            }
        }

        public bool IsUserDefendant
        {
            get
            {
                return Case?.IsCurrentUserDefendant ?? false;
            }
        }

        public bool IsUserJuror
        {
            get
            {
                return _isJuror;
            }
            set
            {
                SetProperty(ref _isJuror, value);
                OnPropertyChanged(nameof(IsRetributionLabelvisible));
            }
        }

        public bool IsUserPlaintiff
        {
            get
            {
                return Case?.IsCurrentUserPlaintiff ?? false;
            }
        }

        public bool IsEdit
        {
            get
            {
                return _isEdit;
            }
            set
            {
                SetProperty(ref _isEdit, value);
            }
        }

        public bool IsPlaintiffEdit
        {
            get
            {
                return _isPlaintiffEdit;
            }
            set
            {
                SetProperty(ref _isPlaintiffEdit, value);
            }
        }

        /// <summary>
        /// Image names for the private/public radio pair. Exactly one of the two pair properties
        /// returns the active image for any value of IsPrivateCase.
        /// </summary>
        public string PrivateCaseImage
        {
            get
            {
                if (!IsPrivateCase)
                    return "btn_check";

                return "btn_check_active";
            }
        }

        public string PublicCaseImage
        {
            get
            {
                if (IsPrivateCase)
                    return "btn_check";

                return "btn_check_active";
            }
        }

        /// <summary>
        /// Border colors come from the application resource dictionary. They swap between blue and
        /// yellow in the same way as the check images.
        /// </summary>
        public Color PrivateCaseFieldColor
        {
            get
            {
                if (!IsPrivateCase)
                    return (Color)Application.Current.Resources["BlueBorderColor"];

                return (Color)Application.Current.Resources["YellowBorderColor"];
            }
        }
        public Color PublicCaseFieldColor
        {
            get
            {
                if (IsPrivateCase)
                    return (Color)Application.Current.Resources["BlueBorderColor"];

                return (Color)Application.Current.Resources["YellowBorderColor"];
            }
        }

        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            private set
            {
                SetProperty(ref _pageTitle, value);
            }
        }

        public UserRoles? CurrentJurorVote
        {
            get
            {
                return _currentJurorVote;
            }
            // Plain assignment, not SetProperty, so the notifications fire even when the value is
            // unchanged. The radio images and colors for both sides all derive from this vote.
            set
            {
                _currentJurorVote = value;
                OnPropertyChanged("PlaintiffRadioButtonImage");
                OnPropertyChanged("DefendantRadioButtonImage");
                OnPropertyChanged("DefendantBorderColor");
                OnPropertyChanged("PlaintiffBorderColor");
                OnPropertyChanged("PlaintiffTextColor");
                OnPropertyChanged("DefendantTextColor");
                OnPropertyChanged("CurrentJurorVote");
            }
        }

        public string CurrentJurorRetribution
        {
            // Reading the retribution marks the form changed, like the Case getter.
            get
            {
                IsChangedValues = true;
                return _currentJurorRetribution;
            }
            set
            {
                SetProperty(ref _currentJurorRetribution, value);
                OnPropertyChanged(nameof(IsRetributionLabelvisible));
            }
        }
        public bool IsPlaintiffSelected
        {
            get
            {
                return CurrentJurorVote == UserRoles.Plaintiff;
            }
        }

        public bool IsDefendentSelected
        {
            get
            {
                return CurrentJurorVote == UserRoles.Defendant;
            }
        }

        public string PlaintiffRadioButtonImage
        {
            get
            {
                if (!IsPlaintiffSelected)
                    return "btn_check";

                return "btn_check_active";
            }
        }

        public string DefendantRadioButtonImage
        {
            get
            {
                if (!IsDefendentSelected)
                    return "btn_check";

                return "btn_check_active";
            }
        }

        public Color PlaintiffBorderColor
        {
            get
            {
                if (!IsPlaintiffSelected)
                    return (Color)Application.Current.Resources["BlueBorderColor"];

                return (Color)Application.Current.Resources["YellowBorderColor"];
            }
        }

        public Color DefendantBorderColor
        {
            get
            {
                if (!IsDefendentSelected)
                    return (Color)Application.Current.Resources["BlueBorderColor"];

                return (Color)Application.Current.Resources["YellowBorderColor"];
            }
        }

        public Color PlaintiffTextColor
        {
            get
            {
                if (!IsPlaintiffSelected)
                    return (Color)Application.Current.Resources["BlueTextColor"];

                return (Color)Application.Current.Resources["YellowTextColor"];
            }
        }

        public Color DefendantTextColor
        {
            get
            {
                if (!IsDefendentSelected)
                    return (Color)Application.Current.Resources["BlueTextColor"];

                return (Color)Application.Current.Resources["YellowTextColor"];
            }
        }

        public string DateString
        {
            get
            {
                return _dateString;
            }
            set
            {
                SetProperty(ref _dateString, value);
            }
        }


        public bool CaseDocumentsPresent
        {
            get
            {
                return Case?.CaseDocuments?.Count > 0;
            }
        }

        public bool ShowAddCaseFrame
        {
            get
            {
                return !CaseDocumentsPresent;
            }
        }

        public ICommand AddCaseCommand { get; set; }

        public ICommand LegalBindingsCommand { get; set; }

        public ICommand AddDocumentCommand { get; set; }

        public ICommand DeleteDocumentCommand { get; set; }

        public ICommand AddJurorNumberCommand { get; set; }

        public ICommand RemoveJurorNumberCommand { get; set; }

        public ICommand DeleteJurorCommand { get; set; }

        public ICommand PrivateCaseSelectionChangedCommand { get; set; }

        public ICommand ShowDatePicker { get; set; }

        public ICommand OnPlaintiffSelectedForVoteCommand { get; set; }

        public ICommand OnDefendantSelectedForVoteCommand { get; set; }

        public ICommand ClarificationCommand { get; set; }

        public ICommand EditCaseCommand { get; set; }

        public ICommand ReportAbuseCommand { get; set; }

        public ICommand OpenDocumentCommand { get; set; }

        /// <summary>
        /// Focus hooks that the view must assign. ValidateCaseDetails invokes one of them after a
        /// failed check, and a null hook would throw there.
        /// </summary>
        public Action CaseDetailsFocus { get; set; }

        public Action RebuttalFocus { get; set; }

        public Action RetributionFocus { get; set; }

        public Action TimeFrameFocus { get; set; }

        public Action DefendantFocus { get; set; }

        public Action JurorFocus { get; set; }

        public Action JurorCountFocus { get; set; }

        /// <summary>
        /// True for a defendant once a rebuttal exists, or for any non-defendant while editing.
        /// </summary>
        public bool IsRebuttalLabelvisible
        {
            get
            {
                if ((IsUserDefendant && Case.Rebuttal != null) || (!IsUserDefendant && IsEdit))
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Reads the backing field rather than the property, so evaluating visibility does not set
        /// IsChangedValues as the property getter would.
        /// </summary>
        public bool IsRetributionLabelvisible
        {
            get
            {
                if (IsUserJuror && !string.IsNullOrWhiteSpace(_currentJurorRetribution))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The first clause also requires IsEdit, so this returns true exactly when IsEdit is true.
        /// </summary>
        public bool IsCaseDetailsLableVisible
        {
            get
            {
                if ((Case.CaseDetails != null && (IsUserPlaintiff && IsEdit)) || IsEdit)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Height grows by 50 for each pair of jurors, rounding up an odd count, with 10 for an
        /// empty list. Examples: 0 jurors give 10, 4 give (4/2)*50 = 100, and 5 give (5/2+1)*50 =
        /// 150.
        /// </summary>
        public int JurorViewHeight
        {
            get
            {
                if (JurorListToShow.Count() == 0)
                {
                    return 10;
                }
                else if (JurorListToShow.Count() % 2 != 0)
                {
                    return ((JurorListToShow.Count() / 2) + 1) * 50;
                }
                else
                {
                    return (JurorListToShow.Count() / 2) * 50;
                }
            }
            set
            {
                SetProperty(ref _jurorViewHeight, value);
            }
        }

        /// <summary>
        /// Commands are created before any mode setup so bindings always find them. A null
        /// caseDetail selects add mode. Otherwise IsEdit is set before Case, so derived properties
        /// see edit mode when the Case setter notifies.
        /// </summary>
        public AddEditCaseViewModel(IPage page, Case caseDetail): base(page)
        {
            InitializeCommands();
            _minVotingDate = DateTime.Now.ToString(_dateTimeFmt);
            if (caseDetail == null)
            {
                SetScreenInAddCaseMode();
                return;
            }
                
            IsEdit = true;
            Case = caseDetail;
            // Captures the loaded voting time. SetScreenInEditMode recaptures it after each server
            // refresh.
            OldTime = Case.TimeFrame;
            SetScreenInEditMode(Case);
        }

        /// <summary>
        /// Copies the picked defendant's id, name, phone and email into the case. A null defendant
        /// clears all four fields.
        /// </summary>
        public void OnDefendentSelected(Defendant defendant)
        {
            Case.DefendantID = defendant?.DefendantId;
            Case.DefendantName = defendant?.DefendantName;
            Case.DefendantMobile = defendant?.Phone;
            Case.DefendantEmail = defendant?.Email;
            OnPropertyChanged("DefendantName");
        }

        /// <summary>
        /// Ids the defendant picker must exclude: the logged-in user and every current juror.
        /// Jurors without an id contribute -1, so a juror list of ids {4, null} adds [4, -1].
        /// </summary>
        public List<int> UserIdsToAvoidFromDefendantList()
        {
            var userIdsToAvoidFromDefendantList = new List<int>();

            if (JuryAppSettings.SharedInstance?.LogedInUser?.UserID != null)
            {
                userIdsToAvoidFromDefendantList.Add(JuryAppSettings.SharedInstance.LogedInUser.UserID);
            }

            if (Case?.JurorList?.Any() == true)
            {
                userIdsToAvoidFromDefendantList.AddRange(Case.JurorList.Select(
                    s => s.JurorId == null ? -1 : s.JurorId.GetValueOrDefault()).ToList());
            }

            return userIdsToAvoidFromDefendantList;
        }

        /// <summary>
        /// Marks each new juror with the inviting side, then replaces JurorList with a new
        /// collection built from one existing per-role list plus the selected jurors. An empty or
        /// null selection changes nothing.
        /// </summary>
        public void OnJurorsSelected(List<Juror> jurorList)
        {
            if (jurorList == null || !jurorList.Any())
                return;

            // IsInvitedByPlaintiff is what CanDeleteJuror checks later, so a plaintiff can delete
            // only the jurors that plaintiffs invited.
            foreach (var juror in jurorList)
            {
                juror.IsInvitedByPlaintiff = Case.IsCurrentUserPlaintiff;
            }

            if (Case.IsCurrentUserPlaintiff)
            {
                var defendantJurorList = Case.DefendantJurorList ?? new List<Juror>();
                defendantJurorList.AddRange(jurorList);
                Case.JurorList = new ObservableCollection<Juror>(defendantJurorList);
            }
            else
            {
                var plaintiffJurorList = Case.PlaintiffJurorList ?? new List<Juror>();
                plaintiffJurorList.AddRange(jurorList);
                Case.JurorList = new ObservableCollection<Juror>(plaintiffJurorList);
            }

            OnJurorListChanged();
        }

        /// <summary>
        /// Only the first selected contact is used. It becomes a defendant with a name and phone
        /// but no id, so DefendantID is cleared.
        /// </summary>
        public void OnPhoneContactsSelected(List<PhoneContact> phoneContacts)
        {
            if(phoneContacts != null && phoneContacts.Any())
            {
                var phoneContact = phoneContacts.First();
                var defendant = new Defendant()
                {
                    DefendantName = phoneContact.PhoneContactName,
                    DefendantImage = "icn_prof_min",
                    IsSelected = true,
                    Phone = phoneContact.PhoneContactNumber
                };

                OnDefendentSelected(defendant);
            }
        }

        /// <summary>
        /// On the first appearance only, reloads an existing case (CaseID not 0) in the background.
        /// A new case has nothing to fetch.
        /// </summary>
        public override void OnViewAppearingAsync()
        {
            if (IsFirstViewAppearing)
            {
                if (Case.CaseID != 0)
                {
                    Task.Run(async () =>
                    {
                        await FetchCaseDetails(Case.CaseID);
                    });
                }
                IsFirstViewAppearing = false;
            }
        }

        public void RefreshCase(int caseId)
        {
            Task.Run(async () => { await FetchCaseDetails(caseId); });
        }

        /// <summary>
        /// Reloads only when the notification is for the case shown here. Other case ids are
        /// ignored.
        /// </summary>
        public void RefreshJurorList(int caseId)
        {
            if (Case.CaseID == caseId)
            {
                Task.Run(async () => { await FetchCaseDetails(caseId); });
            }
        }

        /// <summary>
        /// Runs off the UI thread through Task.Run. On success the screen is rebuilt with the fresh
        /// case. On failure the user is alerted and the page is closed.
        /// </summary>
        private async Task FetchCaseDetails(int caseId)
        {
            OnBeforeApiCall();
            var response = await _service.GetCaseDetail(caseId);
            if (response?.IsSuccess == true && response?.Data != null)
            {
                // SetScreenInEditMode raises property notifications, so it is marshalled back to
                // the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    SetScreenInEditMode(response.Data);
                });
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SomethingWentWrong);
                await Page.PopPage();

            }
            OnApiCallCompleted();
        }

        /// <summary>
        /// Applies a loaded case to every bound property. A case with an empty CaseName is ignored
        /// entirely, leaving the screen as it was.
        /// </summary>
        private void SetScreenInEditMode(Case caseDetail)
        {
            if (!string.IsNullOrEmpty(caseDetail.CaseName))
            {
                // Display string such as "MMM dd yyyy at hh:mm tt", built from TimeFrameDisplay
                // before Case is replaced.
                var time = caseDetail.TimeFrameDisplay.ToString("MMM dd yyyy") + " at " + caseDetail.TimeFrameDisplay.ToString("hh:mm tt");
                Case = caseDetail;
                // Must follow the Case assignment because GetNoOfJurorsAddedAsPerUserRole reads
                // Case. The required juror count is reset to the number of jurors the user's side
                // already added.
                Case.NumOfJurors = GetNoOfJurorsAddedAsPerUserRole();
                IsPrivateCase = Case.IsPrivateCase;
                IsUserJuror = caseDetail.IsCurrentUserJuror;

                // A juror sees their own vote and retribution, found by matching their user id in
                // the juror list. When no entry matches, both become null.
                if (IsUserJuror)
                {
                    var currentUserJurorDetails = caseDetail.JurorList.FirstOrDefault(j => j.JurorId == JuryAppSettings.SharedInstance.LogedInUserId);
                    CurrentJurorVote = (UserRoles?)currentUserJurorDetails?.VoteToUserRole;
                    CurrentJurorRetribution = currentUserJurorDetails?.Retribution;
                }

                PageTitle = caseDetail.CaseName;
                MinVotingDate = DateTime.Now.ToString(_dateTimeFmt);
                // Plaintiff-only editing is enabled only in edit mode for the case's plaintiff.
                IsPlaintiffEdit = IsEdit && IsUserPlaintiff;
                OnJurorListChanged();
                OnPropertyChanged(nameof(IsPrivateCase));
                DateString = time;
                SetDcoumentList(caseDetail);
                // Cleared after all setters above have run, since some of them read Case and set
                // the flag.
                IsChangedValues = false;
                OldTime = caseDetail.TimeFrame;
                if (caseDetail.CaseDocuments != null)
                {
                    // Total size is the sum of each document's FileSize string parsed with
                    // float.Parse. A non-numeric size makes the parse throw.
                    TotalSize = caseDetail.CaseDocuments.Sum(a => float.Parse(a.FileSize));
                }
            }
        }


        /// <summary>
        /// Rebuilds the display list as a new collection holding the same document objects as
        /// Case.CaseDocuments. Removing by reference from both therefore stays consistent.
        /// </summary>
        private void SetDcoumentList(Case caseDetail)
        {
            DocumentListToShow = new ObservableCollection<Document>();
            if (caseDetail.CaseDocuments?.Any() == true)
            {
                foreach (var document in caseDetail.CaseDocuments)
                {
                    DocumentListToShow.Add(document);
                }
            }
            OnCaseDocumentsChanged();
        }

        /// <summary>
        /// Starts a blank case owned by the logged-in user as plaintiff, or -1 when no user id is
        /// set. An empty DateString marks that no voting date has been chosen yet.
        /// </summary>
        private void SetScreenInAddCaseMode()
        {
            Case = new Case();

            Case.PlaintiffID = JuryAppSettings.SharedInstance.LogedInUserId ?? -1;
            IsEdit = false;
            PageTitle = AppResources.AddCase;
            DateString = string.Empty;
            MinVotingDate = DateTime.Now.ToString(_dateTimeFmt);
            IsPlaintiffEdit = IsEdit && IsUserPlaintiff;
        }

        /// <summary>
        /// Wires commands to handlers. Several handlers return early while IsBusy, so repeated taps
        /// during a request do nothing.
        /// </summary>
        private void InitializeCommands()
        {
            AddCaseCommand = new Command(async () => await ExecuteAddCaseCommand());

            AddJurorNumberCommand = new Command(async () => { await ExecuteAddJurorCommand(); });

            RemoveJurorNumberCommand = new Command(() => { ExecuteSelectRemoveJurorCommand(); });

            // The can-execute check lets the view hide or disable delete for jurors the current
            // user may not remove.
            DeleteJurorCommand = new Command<Juror>(async (juror) => { await ExecuteDeleteJurorCommandAsync(juror); },
                (juror) => CanDeleteJuror(juror));

            // Toggling privacy is allowed only while no request is in progress.
            PrivateCaseSelectionChangedCommand = new Command(async () => await OnPrivateCaseSelectionChanged(), () => CanEditCase());

            OnPlaintiffSelectedForVoteCommand = new Command(() => { OnSelectJurorVote(UserRoles.Plaintiff); });

            OnDefendantSelectedForVoteCommand = new Command(() => { OnSelectJurorVote(UserRoles.Defendant); });

            EditCaseCommand = new Command(async () => { await ExecuteEditCaseCommand(); });

            ClarificationCommand = new Command(() => { ClarificationCommandExecuted(); }, () => CanExecuteCommand());
            ReportAbuseCommand = new Command(async () => { await ExecuteReportAbuse(); }, () => CanExecuteCommand());
            OpenDocumentCommand = new Command<Document>(async (document) => { await ExecuteOpenDocumentAsync(document); }, (document) => { return true; });

            DeleteDocumentCommand = new Command<Document>(async (document) => { await ExecuteDeleteDocumentCommandAsync(document); }, (document) => { return true; });
        }

        /// <summary>
        /// Flips the case between private and public, then finds jurors who do not accept the new
        /// type. If there are any, the user must confirm their removal; declining flips the case
        /// back.
        /// </summary>
        private async Task OnPrivateCaseSelectionChanged()
        {
            var JurorsToBeRemoved = new List<Juror>();
            IsPrivateCase = !IsPrivateCase;

            Case.IsPrivateCase = IsPrivateCase;

            if (IsPrivateCase)
            {
                if (Case.JurorList != null)
                {
                    // Going private drops jurors that refuse private cases; going public drops
                    // those that refuse public ones. A null juror list removes nobody.
                    JurorsToBeRemoved = Case.JurorList.Where(d => !d.AcceptsPrivateCase).ToList();
                }
            }
            else
            {
                if (Case.JurorList != null)
                {
                    JurorsToBeRemoved = Case.JurorList.Where(d => !d.AcceptsPublicCase).ToList();
                }
            }
            if (JurorsToBeRemoved.Any())
            {
                var juroNames = JurorsToBeRemoved.Select(d => d.JurorUserName).ToList();
                var caseType = IsPrivateCase ? "Private" : "Public";
                var joinedNames = string.Join(", ", juroNames.ToList());
                var title = string.Format(AppResources.JurorCaseTypeRemoveMsg, caseType, joinedNames);
                // The message lists the affected juror user names joined by ", " with the new case
                // type. Example: jurors A and B going private produce a message built from
                // "Private" and "A, B".
                if (await Page.ShowConfirmAlert("Confirm", title))
                {
                    foreach (var jurorToRemove in JurorsToBeRemoved)
                    {
                        // Removal is by reference, so jurors with no id (phone contacts) are
                        // each removed once.
                        Case.JurorList.Remove(jurorToRemove);
                    }

                    Case.NumOfJurors = GetNoOfJurorsAddedAsPerUserRole();
                }
                else
                {
                    // Declining restores the previous type on both the view model and the model,
                    // and keeps every juror.
                    IsPrivateCase = !IsPrivateCase;
                    Case.IsPrivateCase = IsPrivateCase;
                }
            }
            OnJurorListChanged();
        }

        private void ExecuteSelectRemoveJurorCommand()
        {
            if (IsBusy)
                return;

            // The count cannot drop below zero or below the number of jurors already added by the
            // user's side. Example: count 3 with 2 added becomes 2, and a further tap leaves it at
            // 2.
            if (Case.NumOfJurors == 0 || Case.NumOfJurors <= GetNoOfJurorsAddedAsPerUserRole())
                return;

            Case.NumOfJurors--;
        }

        private async Task ExecuteAddJurorCommand()
        {
            if (IsBusy)
                return;

            // Six is the upper limit. At six the user gets a validation alert instead of an
            // increment.
            if (Case.NumOfJurors == 6)
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.JurorMaxValidationMessage);
                return;
            }
            Case.NumOfJurors++;
        }

        /// <summary>
        /// After confirmation, removes a document from both lists and from TotalSize. Only
        /// documents that already have a server id are queued for deletion on the next edit save.
        /// </summary>
        private async Task ExecuteDeleteDocumentCommandAsync(Document document)
        {
            if (await Page.ShowConfirmAlert(AppResources.AppTitle, AppResources.AlertDeleteDocumentConfirmationMessage))
            {
                if (document.DocumentID != null)
                {
                    _deletedDocumentIds.Add(document.DocumentID.Value);
                }
                TotalSize -= float.Parse(document.FileSize);
                Case.CaseDocuments.Remove(document);
                DocumentListToShow.Remove(document);
                OnCaseDocumentsChanged();
            }
        }

        private void OnCaseDocumentsChanged()
        {
            OnPropertyChanged("CaseDocumentsPresent");
            OnPropertyChanged("ShowAddCaseFrame");
        }

        /// <summary>
        /// Add flow: validate, then create the case. Any exception shows a generic error, and
        /// OnApiCallCompleted runs in every case because it sits in finally.
        /// </summary>
        private async Task ExecuteAddCaseCommand()
        {
            if (IsBusy)
                return;

            try
            {
                OnBeforeApiCall();

                if (await ValidateCaseDetails())
                {
                    await CallAddCaseApi(); 
                }
            }
            catch (Exception)
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.UnExpectedError);
            }
            finally
            {
                OnApiCallCompleted();
            }
        }

        private async Task CallAddCaseApi()
        {
            // The voting deadline is pushed to 23:59 of the chosen day, converted to UTC and sent
            // as "MM-dd-yyyy HH:mm:ss". Example: a day chosen at 00:00 local becomes 23:59 local
            // that day, expressed in UTC.
            var caseDetails = new CaseDetails
            {
                CaseDescription = Case.CaseDetails,
                IsPrivate = Case.IsPrivateCase,
                TimeFrameForVoting = Case.TimeFrame.AddHours(23).AddMinutes(59).ToUniversalTime().ToString("MM-dd-yyyy HH:mm:ss")
            };
            var jurorInvitationList = new List<Invitation>();
            foreach (var juror in Case.JurorList)
            {
                // Nullable.ToString yields an empty string for a juror without an id, such as a
                // phone contact. Email and phone then identify the invitee.
                var invitation = new Invitation()
                {
                    Email = juror.Email,
                    PhoneNumber = juror.Phone,
                    UserId = juror.JurorId.ToString(),
                    UserType = (int)UserRoles.Juror
                };
                jurorInvitationList.Add(invitation);
            }
            var defendantInvitation = new Invitation()
            {
                Email = Case.DefendantEmail,
                PhoneNumber = Case.DefendantMobile,
                UserId = Case.DefendantID.ToString(),
                UserType = (int)UserRoles.Defendant
            };
            // One request creates the case together with its juror and defendant invitations.
            var response = await _service.AddCase(caseDetails, jurorInvitationList, defendantInvitation);
            if (response?.IsSuccess == true)
            {
                eventTracker = DependencyService.Get<IFirebaseAnalytics>();
                eventTracker.SendEvent("Case_Created");
                // Documents can be uploaded only once the server has returned the new case id. The
                // id is also saved to Settings, and the cases list is flagged for refresh.
                if (response.Data.CaseDetails.Id != null)
                {
                    Case.CaseID = response.Data.CaseDetails.Id.Value;
                    await UploadDocument(response.Data.CaseDetails.Id.Value);
                    Settings.CaseId = response.Data.CaseDetails.Id.ToString();
                    JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired = true;
                }
                // When the response says payment is not done, the user goes to the payment page
                // with the offered modes. Otherwise the server message is shown.
                if(!response.Data.PaymentDone)
                {
                    // Plaintiff Payment for adding a case
                    await Page.NavigateTo(PageEnum.ProceedToPay, response.Data.PaymentModes);
                }
                else
                {
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                // Removes this add screen from the navigation stack after a successful create.
                Page.RemovePage(Page);
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, response.Message);
            }
        }

        /// <summary>
        /// Edit flow request: sends the case fields, the juror's vote if the user is a juror,
        /// invitations for the jurors shown to this user, the defendant, the user's role and the
        /// deleted document ids. On success it uploads new documents and closes the page.
        /// </summary>
        private async Task CallEditCaseApi()
        {
            var endDate = Case.TimeFrame;
            var TimeFrame = endDate.ToString("MM-dd-yyyy HH:mm:ss");
            // An unchanged voting time is sent as stored. Only a newly picked date gets the 23:59
            // extension and UTC conversion used when creating a case.
            if (OldTime != Case.TimeFrame)
            {
                endDate = Case.TimeFrame;
                endDate = endDate.AddHours(23);
                endDate = endDate.AddMinutes(59);
                endDate = endDate.ToUniversalTime();
                TimeFrame = endDate.ToString("MM-dd-yyyy HH:mm:ss");
            }
            var casedetails = new CaseDetails
            {
                Id = Case.CaseID,
                CaseDescription = Case.CaseDetails,
                IsPrivate = Case.IsPrivateCase,
                TimeFrameForVoting = TimeFrame,
                Rebuttal = Case._rebuttal,
            };
            // Jurors send their vote and retribution. ValidateCaseDetails has already required a
            // vote, so CurrentJurorVote.Value has a value here.
            if (IsUserJuror)
            {
                casedetails.Retribution = CurrentJurorRetribution;
                casedetails.VoteToUserRole = (int)CurrentJurorVote.Value;
            }

            var jurorInvitationList = new List<Invitation>();

            // Only the per-role list from JurorListToShow is sent, and a missing juror id becomes
            // null instead of an empty string.
            foreach (Juror juror in JurorListToShow)
            {
                var invitation = new Invitation()
                {
                    Email = juror.Email,
                    PhoneNumber = juror.Phone,
                    UserId = juror.JurorId?.ToString(),
                    UserType = (int)UserRoles.Juror
                };
                jurorInvitationList.Add(invitation);
            }

            var defendantInvitation = new Invitation()
            {
                Email = Case.DefendantEmail,
                PhoneNumber = Case.DefendantMobile,
                UserId = Case.DefendantID.ToString(),
                UserType = (int)UserRoles.Defendant
            };

            var response = await _service.EditCase(casedetails, jurorInvitationList, defendantInvitation, GetCaseUserRole(), _deletedDocumentIds);
            if (response?.IsSuccess == true)
            {
                JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired = true;
                // Upload happens after the edit succeeded and sends only documents without an id,
                // so already-saved files are not sent again.
                await UploadDocument(casedetails.Id.Value);
                await Page.ShowAlert(AppResources.AppTitle, response.Message);
                await Page.PopPage();
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, response.Message);
            }
        }

        /// <summary>
        /// Juror takes precedence over defendant, and anyone else is treated as plaintiff.
        /// </summary>
        private UserRoles GetCaseUserRole()
        {
            var userRole = UserRoles.Plaintiff;
            if (Case.IsCurrentUserJuror)
            {
                userRole = UserRoles.Juror;
            }
            else if (Case.IsCurrentUserDefendant)
            {
                userRole = UserRoles.Defendant;
            }
            return userRole;
        }

        /// <summary>
        /// Uploads documents that have no DocumentID, meaning files picked locally and not yet
        /// saved. It returns true when there is nothing to send or the upload succeeds. It shows
        /// the server message or a generic error and returns false otherwise.
        /// </summary>
        private async Task<bool> UploadDocument(int CaseId)
        {
            try
            {
                var docs = Case?.CaseDocuments?.Where(c => !c.DocumentID.HasValue).ToList();
                if (!(docs != null && docs.Any())) return true;

                var result = await _service.UploadCaseDocuments(CaseId, docs.ToList());
                if (result.IsSuccess) return true;

                await Page.ShowAlert(AppResources.AppTitle, result.Message);
                return false;
                
            }
            catch (Exception)
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.UnExpectedError);
                return false;
            }

            
        }

        /// <summary>
        /// After confirmation, removes the juror by reference and lowers the required juror count
        /// by one, so the count follows the list.
        /// </summary>
        private async Task ExecuteDeleteJurorCommandAsync(Juror juror)
        {
            if (await Page.ShowConfirmAlert(AppResources.AppTitle, AppResources.AlertDeleteJurorConfirmationMessage))
            {
                if (Case.JurorList.Contains(juror))
                {
                    Case.JurorList.Remove(juror);
                    Case.NumOfJurors--;
                    OnJurorListChanged();
                }
            }
        }

        /// <summary>
        /// Juror list visibility, contents and height all derive from the juror lists, so they are
        /// refreshed together.
        /// </summary>
        private void OnJurorListChanged()
        {
            OnPropertyChanged("IsJurorListVisible");
            OnPropertyChanged("JurorListToShow");
            OnPropertyChanged("JurorViewHeight");
        }

        /// <summary>
        /// Checks fields in a fixed order and stops at the first failure. Each failure shows one
        /// alert, usually focuses the matching field on the main thread, and returns false. Passing
        /// every check returns true.
        /// </summary>
        private async Task<bool> ValidateCaseDetails()
        {
            if (string.IsNullOrWhiteSpace(Case.DefendantNameOrPhone))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SelectDefendant);
                Device.BeginInvokeOnMainThread(() => { DefendantFocus.Invoke(); });
                return false;
            }

            if (string.IsNullOrWhiteSpace(Case.CaseDetails))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyCaseDetails);
                Device.BeginInvokeOnMainThread(() => { CaseDetailsFocus.Invoke(); });
                return false;
            }

            // Reference comparison with string.Empty; DateString is set to string.Empty in add
            // mode until a date is chosen.
            if (DateString == string.Empty)
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyTimeFrame);
                Device.BeginInvokeOnMainThread(() => { TimeFrameFocus.Invoke(); });
                return false;
            }

            // Only plaintiffs and defendants manage jurors: they must set a count above zero and
            // have added at least one juror for their side.
            if (!IsUserJuror && Case.NumOfJurors <= 0)
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SelectNoOfJurors);
                Device.BeginInvokeOnMainThread(() => { JurorCountFocus.Invoke(); });
                return false;
            }

            if (!IsUserJuror)
            {
                if (Case.JurorList == null || GetNoOfJurorsAddedAsPerUserRole() == 0)
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.SelectJurors);
                    Device.BeginInvokeOnMainThread(() => { JurorFocus.Invoke(); });
                    return false;
                }

            }


            // Jurors must cast a vote and write a retribution; the vote check has no field to
            // focus.
            if (IsUserJuror)
            {
                if (!CurrentJurorVote.HasValue)
                {
                    await Page.ShowAlert(AppResources.AppTitle, AppResources.CastVoteError);
                    return false;
                }
            }

            if (IsUserJuror && string.IsNullOrWhiteSpace(CurrentJurorRetribution))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.EnterRetribution);
                Device.BeginInvokeOnMainThread(() => { RetributionFocus.Invoke(); });
                return false;
            }

            // A defendant cannot save without a rebuttal.
            if (IsUserDefendant && string.IsNullOrWhiteSpace(Case.Rebuttal))
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SpecifyRebuttal);
                Device.BeginInvokeOnMainThread(() => { RebuttalFocus.Invoke(); });
                return false;
            }

            return true;

        }

        /// <summary>
        /// Tapping the current choice again clears the vote; tapping the other side switches to it.
        /// </summary>
        private void OnSelectJurorVote(UserRoles user)
        {
            // The clearing path returns before IsChangedValues is set, so only choosing a side
            // marks the form changed.
            if (user == CurrentJurorVote)
            {
                CurrentJurorVote = null;
                return;
            }
            else
            {
                CurrentJurorVote = user;
            }
            IsChangedValues = true;
        }

        /// <summary>
        /// Edit flow, same shape as the add flow: validate, call the service, report any exception,
        /// and always finish with OnApiCallCompleted.
        /// </summary>
        private async Task ExecuteEditCaseCommand()
        {
            if (IsBusy)
                return;

            try
            {
                OnBeforeApiCall();

                if (await ValidateCaseDetails())
                {
                    await CallEditCaseApi();
                }
            }
            catch (Exception)
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.UnExpectedError);
            }
            finally
            {
                OnApiCallCompleted();
            }
        }

        /// <summary>
        /// Opens the clarification page for the current case, passing the backing field so the Case
        /// getter's dirty flag is not set.
        /// </summary>
        private void ClarificationCommandExecuted()
        {
            Page.NavigateTo(PageEnum.Clarification, _case);
        }

        /// <summary>
        /// Toggles the abuse report: the service receives the opposite of the current IsAbusive
        /// value, and the local flag flips only on success. IsBusy blocks re-entry while the
        /// request runs.
        /// </summary>
        private async Task ExecuteReportAbuse()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OnBeforeApiCall();
                var response = await _service.ReportAbuseCase(Case.CaseID, !Case.IsAbusive);
                if (response?.IsSuccess == true)
                {
                    Case.IsAbusive = !Case.IsAbusive;
                    JuryAppSettings.SharedInstance.IsMyCaseRefreshRequired = true;
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                else
                {
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                OnApiCallCompleted();
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteReportAbuse. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
                OnApiCallCompleted();
            }
        }

        /// <summary>
        /// Local files without a server id are opened through Xamarin.Essentials Launcher as
        /// read-only files. Saved documents go through the page's own viewer. A null document does
        /// nothing, and errors are logged.
        /// </summary>
        private async Task ExecuteOpenDocumentAsync(Document document)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                if (document == null)
                {
                    return;
                }
                if(document.DocumentID == null)
                {
                    await Launcher.OpenAsync(new OpenFileRequest()
                    {
                        File = new ReadOnlyFile(document.DocumentPath)
                    });
                    return;
                }
                await Page.OpenDocument(document.DocumentPath);
            }
            catch (Exception ex)
            {
                Logger.Error("Ooops! Something went wrong while Processing ExecuteOpenDocumentAsync. Exception: {0}", ex.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool CanEditCase()
        {
            return !IsBusy;
        }

        /// <summary>
        /// Plaintiffs may delete jurors that plaintiffs invited, and defendants those that
        /// defendants invited, each only when the juror allows deletion. Jurors may delete none.
        /// </summary>
        private bool CanDeleteJuror(Juror juror)
        {
            if (Case.IsCurrentUserPlaintiff)
            {
                return juror.CanDeleteJuror && juror.IsInvitedByPlaintiff;
            }

            return Case.IsCurrentUserDefendant && (juror.CanDeleteJuror && juror.IsInvitedByDefendant);
        }

        /// <summary>
        /// Counts the jurors already added by the current user's side: plaintiffs count
        /// PlaintiffJurorList, everyone else DefendantJurorList. This count is the floor for
        /// NumOfJurors.
        /// </summary>
        private int GetNoOfJurorsAddedAsPerUserRole()
        {
            if (!Case.IsCurrentUserPlaintiff)
            {
                return Case.DefendantJurorList.Count;
            }

            return Case.PlaintiffJurorList.Count;
        }
    }
}
