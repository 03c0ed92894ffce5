/*
 * Case record stored in SQLite and bound to views. It holds the parties' ids, names and contacts,
 * the case text, the juror list and the documents, and works out most display state from who is
 * logged in. Role checks compare PlaintiffID and DefendantID with
 * JuryAppSettings.SharedInstance.LogedInUserId, while the "You" name substitution and Rebuttal
 * compare with Settings.LoggedInUserId. Juror sublists, counts and flags are rebuilt from
 * JurorList on every read. IsOngoing drives IsPast, which switches the name, vote and rebuttal
 * text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.ResourceFiles;
using Newtonsoft.Json;
using SQLite;

namespace JuryApp.Core.Models
{
    public class Case : BaseModel
    {
        #region MemberVariable
        private string _plaintiffName;
        private string _defendantName;
        private string _caseDetails;
        private bool _isAbusive;
        private int _numOfPlainitffJurors;
        private int _numOfDefendantJurors;
        private ObservableCollection<Document> _caseDocumets;
        private ObservableCollection<Juror> _jurorList;
        private bool _isJurorAccepted;
        private DateTime _timeFrame;
        #endregion MemberVariable

        #region Local properties

        /// <summary>
        /// Plain property: assigning a new list raises no change notification, even though every
        /// juror-derived property below reads it afresh on each get.
        /// </summary>
        public ObservableCollection<Juror> JurorList
        {
            get { return _jurorList; }
            set { _jurorList = value; }
        }
        private DateTime _timeFrameDisplay;
        #endregion Local properties

        #region modelProperties
        public bool IsOngoing { get; set; } = true;

        #endregion modelProperties

        #region PublicPropertie
        /// <summary>
        /// SQLite key set on insert; it is 0 until then, and Rebuttal treats 0 as a case without an
        /// id yet.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int CaseID { get; set; }


        /// <summary>
        /// Nullable, so a case can lack a defendant; with null, IsCurrentUserDefendant is false for
        /// any logged-in user.
        /// </summary>
        public int? DefendantID { get; set; }
        public int PlaintiffID { get; set; }

        public bool IsPrivateCase { get; set; }

        public bool IsAbusive
        {
            get { return _isAbusive; }
            // Notifies AbusiveImageIcon, the icon name derived from this flag, and not IsAbusive
            // itself.
            set
            {
                _isAbusive = value;
                OnPropertyChanged(nameof(AbusiveImageIcon));
            }

        }


        public string DefendantName
        {
            get
            {
                // The stored name is kept; only the getter swaps in "You" while the logged-in user
                // is the defendant.
                if (DefendantID == Core.Helpers.Settings.LoggedInUserId)
                    return "You";
                return _defendantName;
            }
            set
            {
                // Null stays null; whitespace-only input becomes an empty string.
                _defendantName = value?.Trim();
                OnPropertyChanged(nameof(DefendantName));
            }
        }


        public string DefendantNameOrPhone
        {
            get
            {
                // Falls back to DefendantMobile when the name is null, empty or whitespace; when
                // the viewer is the defendant the getter yields "You", so the phone never shows.
                return !string.IsNullOrWhiteSpace(DefendantName) ? DefendantName : DefendantMobile;
            }
        }

        public string DefendantEmail { get; set; }

        public string PlaintiffName
        {
            get
            {
                if (PlaintiffID == Core.Helpers.Settings.LoggedInUserId)
                    return "You";
                return _plaintiffName;
            }
            // Null and empty pass through untouched; other values are trimmed, so "  Ann " becomes
            // "Ann".
            set { _plaintiffName = !String.IsNullOrEmpty(value) ? value.Trim() : value; }
        }
        public string PlaintiffEmail { get; set; }
        public string PlaintiffPhone { get; set; }
        public string DefendantMobile { get; set; }
        public string CaseDetails
        {
            get { return _caseDetails; }
            set { _caseDetails = !String.IsNullOrEmpty(value) ? value.Trim() : value; }
        }

        public DateTime TimeFrame { get; set; }

        public DateTime TimeFrameDisplay
        {
            get
            {
                // ToLocalTime treats an Unspecified kind as UTC and leaves a Local value
                // unchanged, so TimeFrame is expected in UTC.
                return TimeFrame.ToLocalTime();
            }
        }

        public bool CaseStatus { get; set; }

        public int NoOfVotesPlaintiff { get; set; }
        public int NoOfVotesDefendant { get; set; }

        public string CaseVisibilityString => IsPrivateCase ? AppResources.Private : AppResources.Public;


        public string CaseName { get; set; }

        public string AbusiveImageIcon { get { return IsAbusive ? "icn_flag_active" : "icn_flag"; } }

        /// <summary>
        /// Reads the plaintiff's or the defendant's count depending on the viewer; the plaintiff
        /// check runs first, and a viewer who is neither gets 0.
        /// </summary>
        public int NumOfJurors
        {
            get
            {
                if (IsCurrentUserPlaintiff)
                    return _numOfPlainitffJurors;
                else if (IsCurrentUserDefendant)
                    return _numOfDefendantJurors;
                else
                    return 0;
            }
            // For a viewer who is neither party nothing is stored, yet the change is still raised.
            set
            {
                if (IsCurrentUserPlaintiff)
                    _numOfPlainitffJurors = value;
                else if (IsCurrentUserDefendant)
                    _numOfDefendantJurors = value;
                OnPropertyChanged(nameof(NumOfJurors));
            }
        }

        public bool RebuttalVisibility
        {
            get
            {
                return IsCurrentUserDefendant;
            }
        }

        public bool IsCurrentUserJuror
        {
            get
            {
                // False when no user is logged in or JurorList is null; otherwise matches the user
                // id against each JurorId.
                var currentUserId = JuryAppSettings.SharedInstance.LogedInUser?.UserID;

                if (!currentUserId.HasValue || JurorList == null)
                    return false;
                return JurorList.Any(j => j.JurorId == currentUserId);
            }
        }

        public bool IsCurrentUserPlaintiff
        {
            get
            {
                return JuryAppSettings.SharedInstance.LogedInUserId.HasValue && (
                    JuryAppSettings.SharedInstance.LogedInUserId == PlaintiffID);
            }
        }

        public bool IsCurrentUserDefendant
        {
            get
            {
                return JuryAppSettings.SharedInstance.LogedInUserId.HasValue && (
                    JuryAppSettings.SharedInstance.LogedInUserId == DefendantID);
            }
        }

        public string Rebuttal
        {
            get
            {
                // Empty rebuttals read as AppResources.NoRebuttal once the case is past, or while
                // ongoing when the viewer is not the defendant and CaseID is not 0; the defendant
                // of an ongoing case and an unsaved case get the raw empty value.
                if (IsPast && string.IsNullOrEmpty(_rebuttal))
                    return AppResources.NoRebuttal;
                else if (string.IsNullOrEmpty (_rebuttal)  && (Core.Helpers.Settings.LoggedInUserId != DefendantID) && CaseID != 0)
                    return AppResources.NoRebuttal;
                return _rebuttal;
            }
            set { _rebuttal = value; }
        }
        public bool IsPast
        {
            get
            {
                return !IsOngoing;
            }
        }

        public bool NoRetribution
        {
            get
            {
                // Counts jurors with a non-null, non-empty Retribution; a null JurorList counts as
                // 0, so the result is true.
                int count = JurorList?.Where(x => (x.Retribution != null && x.Retribution != string.Empty)).Count() ?? 0;
                return count == 0 ? true : false;
            }
        }

        public ObservableCollection<Document> CaseDocuments
        {
            get { return _caseDocumets; }
            set
            {
                SetProperty(ref _caseDocumets, value);
            }
        }

        public List<Juror> JurorRetributionList
        {
            get
            {
                return JurorList?.Where(x => (x.Retribution != null && x.Retribution != string.Empty)).ToList() ?? new List<Juror>();
            }
        }

        public List<Juror> DefendantJurorList
        { 
            get
            {
                return JurorList?.Where(j=> j.IsInvitedByDefendant).ToList() ?? new List<Juror>();
            }
        }

        public List<Juror> PlaintiffJurorList
        {
            get
            {
                return JurorList?.Where(j=> j.IsInvitedByPlaintiff).ToList() ?? new List<Juror>();
            }
        }

        public List<Juror> JurorsVotedPalintiff
        {
            get
            {
                return JurorList?.Where(j=> j.VoteToUserRole == (int)UserRoles.Plaintiff).ToList() ?? new List<Juror>();
            }
        }

        public List<Juror> JurorsVotedDefendant
        {
            get
            {
                return JurorList?.Where(j=> j.VoteToUserRole == (int)UserRoles.Defendant).ToList() ?? new List<Juror>();
            }
        }

        public List<Juror> JurorsAccepted
        {
            get
            {
                return JurorList?.Where(j=> j.InvitationStatus == InvitationStatus.Accepted).ToList() ?? new List<Juror>();
            }
        }

        public bool IsDefendantJurorsPresent
        {
            get
            {
               return JurorList?.Any(j => j.IsInvitedByDefendant) ?? false;
            }
        }

        public int IsVoted
        {
            get
            {
                // Returns 20 when at least one juror voted for either side and 0 when none did.
                if (JurorsVotedPalintiff.Count == 0 && JurorsVotedDefendant.Count == 0)
                    return 0;
                else
                    return 20;
            }
        }

        public bool IsJurorAccepted
        {
            get { return _isJurorAccepted; }
            set { _isJurorAccepted = value; }
        }

        /// <summary>
        /// Only the plaintiff can swipe-delete, and only while IsJurorAccepted is false.
        /// </summary>
        public bool EnableSwipeDelete { get { return IsCurrentUserPlaintiff && !IsJurorAccepted; } }

        public bool PreventViewEditCase { get; set; }

        public bool IsOpened { get; set; }

        /// <summary>
        /// A past case shows both names to every viewer; an ongoing one shows both only to a juror,
        /// while each party sees the other's name.
        /// </summary>
        public bool ShowBothDefendantAndPlaintiffName { get { return IsCurrentUserJuror || IsPast; } }

        public bool ShowOnlyPlaintiffName { get { return IsCurrentUserDefendant && !IsPast; } }

        public bool ShowOnlyDefendantName { get { return IsCurrentUserPlaintiff && !IsPast; } }

        /// <summary>
        /// Backing value for Rebuttal, whose getter substitutes the NoRebuttal text.
        /// </summary>
        public string _rebuttal { get; private set; }

        public string PlaintiffVote
        {
            get
            {
                // Shown only for past cases, as votes for the plaintiff over accepted jurors: 3
                // votes among 5 accepted gives "<JurorVoted> 3/5".
                return IsPast && JurorsVotedPalintiff.Count() >= 0 ? $"{AppResources.JurorVoted} {JurorsVotedPalintiff.Count()}/{JurorsAccepted.Count()}" : string.Empty;
            }
        }

        public string DefenderVote
        {
            get
            {
                return IsPast && JurorsVotedDefendant.Count() >= 0 ? $"{AppResources.JurorVoted} {JurorsVotedDefendant.Count()}/{JurorsAccepted.Count()}" : string.Empty;
            }
        }

        public string PublicPrivateIcon { get { return IsPrivateCase ? "icn_private" : "icn_public"; } }

        public bool IsDocumentPresent
        {
            get
            {
                // Always false for the plaintiff; for others true only when CaseDocuments is
                // non-null and non-empty.
                return IsCurrentUserPlaintiff ? false : (CaseDocuments?.Count > 0 ? true : false);
            }
        }

    }
        #endregion PublicPropertie
}
