using JuryApp.Core.Helpers;
using Newtonsoft.Json;
using SQLite;

namespace JuryApp.Core.Models
{
    /// <summary>
    /// One entry in a case's clarification thread, with each party's answer and the view state that
    /// decides which input or reply is shown.
    /// </summary>
    public class CaseClarification:BaseModel
	{
        #region MemberVariable

        private string _jurorEntry;
        private string _plaintiffEntry;
        private string _defendantEntry;
        #endregion MemberVariable

        #region PublicPropertie

        /// <summary>
        /// Gets or sets the case clarification identifier.
        /// </summary>
        /// <value>The case clarification identifier.</value>
        [JsonProperty("id")]
        [PrimaryKey, AutoIncrement]
        public int CaseClarificationID { get; set; }

        /// <summary>
        /// Gets or sets the case identifier.
        /// </summary>
        /// <value>The case identifier.</value>
        [JsonProperty("caseid")]
        public int CaseID { get; set; }


        /// <summary>
        /// Gets the name of the juror.
        /// </summary>
        /// <value>The name of the juror.</value>
        [JsonProperty("juror_name")]
        public string JurorName { get; set; }

        /// <summary>
        /// Gets the name of the plaintiff.
        /// </summary>
        /// <value>The name of the plaintiff.</value>
        [JsonProperty("plaintiff_name")]
        public string PlaintiffName { get; set; }

        /// <summary>
        /// Gets the name of the defendant.
        /// </summary>
        /// <value>The name of the defendant.</value>
        [JsonProperty("defendant_name")]
        public string DefendantName { get; set; }

        /// <summary>
        /// Gets the juror clarification.
        /// </summary>
        /// <value>The juror clarification.</value>
        [JsonProperty("juror_clarification")]
        public string JurorClarification { get; set; }

        /// <summary>
        /// Gets the plaintiff clarification.
        /// </summary>
        /// <value>The plaintiff clarification.</value>
        [JsonProperty("plaintiff_clarification")]
        public string PlaintiffClarification { get; set; }

        /// <summary>
        /// Gets the defendant clarification.
        /// </summary>
        /// <value>The defendant clarification.</value>
        [JsonProperty("defendant_clarification")]
        public string DefendantClarification { get; set; }

        /// <summary>
        /// Id of the clarification this entry answers; ClarificationAddRequest.Parent carries the
        /// same link when replying.
        /// </summary>
        [JsonProperty("parent")]
        public int ParentId { get; set; }

        /// <summary>
        /// Gets the juror clarification.
        /// </summary>
        /// <value>The juror clarification.</value>
        public string JurorEntry { get => _jurorEntry;
            // The Entry properties hold unsent text from the input field; the Clarification
            // properties hold what the server returned.
            set { SetProperty(ref _jurorEntry, value); }
        }

        /// <summary>
        /// Gets the plaintiff clarification.
        /// </summary>
        /// <value>The plaintiff clarification.</value>
        public string PlaintiffEntry
        {
            get => _plaintiffEntry;
            set { SetProperty(ref _plaintiffEntry, value); }
        }

        /// <summary>
        /// Gets the defendant clarification.
        /// </summary>
        /// <value>The defendant clarification.</value>
        public string DefendantEntry
        {
            get => _defendantEntry;
            set { SetProperty(ref _defendantEntry, value); }
        }
         
        /// <summary>
        /// These role and past flags are set by the caller and not worked out from the case, so
        /// they are only as current as their last assignment.
        /// </summary>
        public bool IsCurrentUserJuror { get; set; }
        public bool IsCurrentUserPlaintiff { get; set; }
        public bool IsCurrentUserDefendant { get; set; }
        public bool IsPast { get; set; }

        public bool PlaintiffLayoutVisible { get { return PlaintiffEntryVisibility || PlaintiffResponseVisibility; } }
        /// <summary>
        /// The plaintiff's input shows only on an ongoing case, to the plaintiff, and only until an
        /// answer exists.
        /// </summary>
        public bool PlaintiffEntryVisibility { get 
            {
                if (IsPast)
                    return false;

                if (!IsCurrentUserPlaintiff)
                    return false;

                return string.IsNullOrWhiteSpace(PlaintiffClarification);
            }
        }
        /// <summary>
        /// Any non-blank stored answer is shown to every role, including after the case ends.
        /// </summary>
        public bool PlaintiffResponseVisibility { get { return !string.IsNullOrWhiteSpace(PlaintiffClarification); } }

        public bool DefendantLayoutVisible { get { return DefendantEntryVisibility || DefendantResponseVisibility; } }
        /// <summary>
        /// Follows the same rule as the plaintiff's input, but for the defendant.
        /// </summary>
        public bool DefendantEntryVisibility { get
            {
                if (IsPast)
                    return false;

                if (!IsCurrentUserDefendant)
                    return false;

                return string.IsNullOrWhiteSpace(DefendantClarification);
            }
        }
        public bool DefendantResponseVisibility { get { return !string.IsNullOrWhiteSpace(DefendantClarification); } }

        #endregion PublicPropertie

    }

}
