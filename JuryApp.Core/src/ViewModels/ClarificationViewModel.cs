/*
 * Shows and posts clarifications for one case. The juror entry posts a new question under the
 * user's role. Each item's plaintiff or defendant entry posts a reply to that item. The service
 * returns the stored item, which is put into the shown list. A case passed with a blank CaseName
 * is fetched in full first, and that fetch sets the role fields and loads the list. Otherwise the
 * role fields are set at once and the list loads on the first appearance. Every loaded or returned
 * item is stamped with the case's past state and the user's role flags.
 */
using JuryApp.Core.Common;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Models;
using JuryApp.Core.ResourceFiles;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace JuryApp.Core.ViewModels
{
    public class ClarificationViewModel : BaseViewModel
    {
        #region Fields

        private string _jurorEntry;
        private ObservableCollection<CaseClarification> _clarificationList;
        private Case _case;
        /// <summary>
        /// Set when the constructor starts a case fetch. That fetch loads the list itself, so the
        /// first appearance skips its own load.
        /// </summary>
        private bool IsCalledDetails;

        #endregion

        #region Properties

        public bool JurorClarifyVisibility { get; set; }

        /// <summary>
        /// Sent, cast to int, with every clarification the user posts.
        /// </summary>
        public UserRoles UserType { get; set; }

        public bool IsEdit { get; set; }

        public Case Case
        {
            get { return _case; }
            private set { SetProperty(ref _case, value); }
        }

        public ObservableCollection<CaseClarification> ClarificationListToShow
        {
            get { return _clarificationList; }
            set { SetProperty(ref _clarificationList, value); }
        }

        public string JurorEntry
        {
            get { return _jurorEntry; }
            set { SetProperty(ref _jurorEntry, value); }
        }

        public bool ShowJurorClarificationEntry { get; set; }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            // The list load is started without awaiting, so this returns before the load finishes.
            if (IsFirstViewAppearing && !IsCalledDetails)
            {
                FetchClarificationList();
            }
            // Sent on each appearance, and paired with the reset message sent on disappearing.
            MessagingCenter.Send<EventArgs>(EventArgs.Empty, "SoftInputAdjustNothing");
        }

	    public override void OnViewDisappearing()
	    {
		    base.OnViewDisappearing();
			MessagingCenter.Send<EventArgs>(EventArgs.Empty, "SoftInputReset");
	    }
		#endregion

		#region Commands

		public Command JurorQueryClearCommand { get; set; }

        public Command PlaintiffResponseClearCommand { get; set; }

        public Command DefendantResponseClearCommand { get; set; }

        public Command JurorQuerySendCommand { get; set; }

        public Command PlaintiffResponseSendCommand { get; set; }

        public Command DefendantResponseSendCommand { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// caseDetail must not be null, because CaseName is read from it right away. Reply commands
        /// take the clarification item and post its own PlaintiffEntry or DefendantEntry text. The
        /// fetch for a blank CaseName is not awaited, so IsCalledDetails is set while that fetch
        /// may still be running.
        /// </summary>
        public ClarificationViewModel(IPage page, Case caseDetail) : base(page)
        {
            Case = caseDetail;
            ClarificationListToShow = new ObservableCollection<CaseClarification>();
            JurorQuerySendCommand = new Command(async () => await SendClarifications());
            PlaintiffResponseSendCommand = new Command<CaseClarification>(async (CaseClarification item) => await SendClarifications(item, item.PlaintiffEntry), (item) => { return true; });
            DefendantResponseSendCommand = new Command<CaseClarification>(async (CaseClarification item) => await SendClarifications(item, item.DefendantEntry), (item) => { return true; });

            JurorQueryClearCommand = new Command(() => ClearJurorQuery());
            PlaintiffResponseClearCommand = new Command<CaseClarification>((CaseClarification item) => ClearPlaintiffResponse(item), (item) => { return true; });
            DefendantResponseClearCommand = new Command<CaseClarification>((CaseClarification item) => ClearDefendantResponse(item), (item) => { return true; });

            if (string.IsNullOrWhiteSpace(Case.CaseName))
            {
                FetchCaseDetails(Case.CaseID);
                IsCalledDetails = true;
            }
            else
            {
                SetUiFieldsAsPerUeserRole();
            }
        }

        /// <summary>
        /// Roles are checked in order: juror, then plaintiff, then anyone else as defendant. A user
        /// flagged as both juror and plaintiff counts as juror.
        /// </summary>
        public void SetUiFieldsAsPerUeserRole()
        {
            if (Case.IsCurrentUserJuror)
            {
                UserType = UserRoles.Juror;
            }
            else if (Case.IsCurrentUserPlaintiff)
            {
                UserType = UserRoles.Plaintiff;
            }
            else
            {//defendant
                UserType = UserRoles.Defendant;
            }

            // The question entry is offered only to a juror on a case that is not past.
            ShowJurorClarificationEntry = Case.IsCurrentUserJuror && !Case.IsPast;
            // Raised here because the flag is set again after a fetch of a case opened by id.
            OnPropertyChanged(nameof(ShowJurorClarificationEntry));
        }

        #endregion

        /// <summary>
        /// Runs on the thread pool and fetches the case again before the list, not only the list.
        /// </summary>
        public void RefreshClarifications(int caseId)
        {
            System.Threading.Tasks.Task.Run(async () =>
            {
                await FetchCaseDetails(caseId);
            });
        }

        #region API Implemention

        /// <summary>
        /// On success the case is replaced, the role fields are set again and the list reloaded, in
        /// that order. The list stamping reads the new case. On failure the user is alerted and the
        /// page is popped.
        /// </summary>
        private async System.Threading.Tasks.Task FetchCaseDetails(int caseId)
        {
            OnBeforeApiCall();
            var response = await _service.GetCaseDetail(caseId);

            if (response?.IsSuccess == true && response?.Data != null)
            {
                Case = response.Data;
                SetUiFieldsAsPerUeserRole();
                await FetchClarificationList();
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, AppResources.SomethingWentWrong);
                await Page.PopPage();
            }
            OnApiCallCompleted();
        }

        private async System.Threading.Tasks.Task FetchClarificationList()
        {
            // Clearing is queued on the main thread before the adds queued after the response, so
            // old items are removed before new ones appear.
            Device.BeginInvokeOnMainThread(() =>
            {
                ClarificationListToShow.Clear();
            });

            OnBeforeApiCall();
            var response = await _service.GetCaseClarification(Case.CaseID);

            if (response.IsSuccess)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (response.Data != null && response.Data.Any())
                    {
                        foreach (var item in response.Data)
                        {
                            // Each item gets copies of the case's past state and the user's role
                            // flags, so the item carries them itself.
                            item.IsPast = Case.IsPast;
                            item.IsCurrentUserJuror = Case.IsCurrentUserJuror;
                            item.IsCurrentUserPlaintiff = Case.IsCurrentUserPlaintiff;
                            item.IsCurrentUserDefendant = Case.IsCurrentUserDefendant;
                            ClarificationListToShow.Add(item);
                        }
                    }
                    else if (Case.IsPast || Case.IsCurrentUserDefendant || Case.IsCurrentUserPlaintiff)
                    {
                        DisplayUserMessage(AppResources.NoClarificationsMsg);
                    }
                });
            }
            else
            {
                await Page.ShowAlert(AppResources.AppTitle, response.Message);
            }

            OnApiCallCompleted();
        }

        /// <summary>
        /// An empty or null JurorEntry sends nothing. IsBusy is still reset at the end.
        /// </summary>
        private async System.Threading.Tasks.Task SendClarifications()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            if (!string.IsNullOrEmpty(JurorEntry))
            {
                OnBeforeApiCall();
                // A new question passes 0 as the last argument. A reply passes the id of the
                // clarification it answers.
                var response = await _service.AddCaseClarification(Case.CaseID, (int)UserType, JurorEntry, 0);
                if (response.IsSuccess)
                {
                    // The new question is added at the top, so the list shows the newest first.
                    // It gets the same copy of the case and role flags as the fetched items.
                    response.Data[0].IsPast = Case.IsPast;
                    response.Data[0].IsCurrentUserJuror = Case.IsCurrentUserJuror;
                    response.Data[0].IsCurrentUserPlaintiff = Case.IsCurrentUserPlaintiff;
                    response.Data[0].IsCurrentUserDefendant = Case.IsCurrentUserDefendant;
                    ClarificationListToShow.Insert(0, response.Data[0]);
                    JurorEntry = null;
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                else
                {
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                // JurorEntry is emptied on both outcomes, so a failed send also clears the box.
                ClearJurorQuery();
                OnApiCallCompleted();
            }
            IsBusy = false;
        }

        /// <summary>
        /// An empty or null entry sends nothing and shows no alert.
        /// </summary>
        private async System.Threading.Tasks.Task SendClarifications(CaseClarification caseItem, string entry)
        {
            if (!string.IsNullOrEmpty(entry))
            {
                OnBeforeApiCall();

                var response = await _service.AddCaseClarification(Case.CaseID, (int)UserType, entry, caseItem.CaseClarificationID);
                if (response.IsSuccess)
                {
                    // The item is found by id, not by reference. If it is no longer listed, the
                    // list stays as it is, but the alert is still shown.
                    var item = ClarificationListToShow.FirstOrDefault(i => i.CaseClarificationID == caseItem.CaseClarificationID);
                    if (item != null)
                    {
                        var itemIndex = ClarificationListToShow.IndexOf(item);
                        // The typed texts are cleared on the old item. The server's version then
                        // takes its place at the same index, so its position in the list is kept.
                        ClarificationListToShow[itemIndex].DefendantEntry = null;
                        ClarificationListToShow[itemIndex].PlaintiffEntry = null;
                        // The replacement gets the same copy of the case and role flags as the
                        // fetched items.
                        response.Data[0].IsPast = Case.IsPast;
                        response.Data[0].IsCurrentUserJuror = Case.IsCurrentUserJuror;
                        response.Data[0].IsCurrentUserPlaintiff = Case.IsCurrentUserPlaintiff;
                        response.Data[0].IsCurrentUserDefendant = Case.IsCurrentUserDefendant;
                        ClarificationListToShow[itemIndex] = response.Data[0];
                    }
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                else
                {
                    await Page.ShowAlert(AppResources.AppTitle, response.Message);
                }
                // Also clears the juror question box, whichever reply was sent.
                ClearJurorQuery();
                OnApiCallCompleted();
            }
        }

        private void ClearJurorQuery()
        {
            JurorEntry = null;
        }

        private void ClearDefendantResponse(CaseClarification mItem)
        {
            // Only this item's text is cleared; the list itself is unchanged.
            mItem.DefendantEntry = null;
        }

        private void ClearPlaintiffResponse(CaseClarification mItem)
        {
            mItem.PlaintiffEntry = null;
        }

        #endregion
    }
}
