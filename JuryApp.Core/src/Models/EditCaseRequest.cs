/*
 * Request body for editing a case. It names the case and the caller's user type. The new case
 * fields are nested in CaseDetails, the juror invitations go in a list of Invitation, and the
 * defendant invitation is a single Invitation. DeletedDocs lists the ids of documents to remove.
 * Invitation reads its user id as a string, although CaseParticipantDetail reads "userid" as a
 * nullable int.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class EditCaseRequest : BaseRequest
    {
        [JsonProperty("caseid")]
        public int CaseId { get; set; }

        [JsonProperty("usertype")]
        public int UserType { get; set; }

        [JsonProperty("case_details")]
        public CaseDetails CaseDetails { get; set; }

        [JsonProperty("juror_invitation")]
        public List<Invitation> JurorInvitation { get; set; }

        [JsonProperty("defendant_invitation")]
        public Invitation DefendantInvitation { get; set; }

        /// <summary>
        /// Integer ids sent under "deletedDocs", the one camel-case key in this body.
        /// </summary>
        [JsonProperty("deletedDocs")]
        public List<int> DeletedDocs { get; set; }
    }

    public class CaseDetails
    {
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("is_pvt_or_pub")]
        public bool IsPrivate { get; set; }

        [JsonProperty("p_case_text")]
        public string CaseDescription { get; set; }

        [JsonProperty("time_for_voting")]
        public string TimeFrameForVoting { get; set; }

        [JsonProperty("arbitration")]
        public bool Arbitration { get; set; }

        [JsonProperty("rebuttal_text")]
        public string Rebuttal { get; set; }

        [JsonProperty("retribution")]
        public string Retribution { get; set; }

        /// <summary>
        /// Non-nullable here, defaulting to 0, whereas CaseParticipantDetail and Juror read
        /// "vote_to" as int?.
        /// </summary>
        [JsonProperty("vote_to")]
        public int VoteToUserRole { get; set; }
    }

    public class Invitation
    {
        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("user_type")]
        public int UserType { get; set; }

        [JsonProperty("userid")]
        public string UserId { get; set; }
    }
}
