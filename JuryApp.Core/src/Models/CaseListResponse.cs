/*
 * Two shapes of a paged case-list reply. CaseListResponse deserializes "Data" straight into Case
 * objects, while CaseListRawResponse keeps the server's flat records as CaseDetailRawResponse.
 * Each raw record spreads plaintiff and defendant contact details across separate fields. It also
 * nests juror invitations, accepted jurors and documents as lists. Both shapes read Total
 * alongside Data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class CaseListResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public List<Case> Data { get; set; }

        [JsonProperty("Total")]
        public int Total { get; set; }
    }

    public class CaseListRawResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public List<CaseDetailRawResponse> Data { get; set; }

        [JsonProperty("Total")]
        public int Total { get; set; }
    }

    public class CaseDetailRawResponse
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Defaults to true, so a record whose JSON omits "ongoing" stays marked ongoing; an
        /// explicit value in the JSON overwrites it.
        /// </summary>
        [JsonProperty("ongoing")]
        public bool IsOnGoing { get; set; } = true;

        [JsonProperty("case_number")]
        public string CaseNumber { get; set; }

        [JsonProperty("p_case_text")]
        public string CaseDescription { get; set; }

        [JsonProperty("plaintiff_user_id")]
        public int PlaintiffUserId { get; set; }

        [JsonProperty("plaintiff_first_name")]
        public string PlaintiffFirstName { get; set; }

        [JsonProperty("plaintiff_last_name")]
        public string PlaintiffLastName { get; set; }

        [JsonProperty("plaintiff_email")]
        public string PlaintiffEmail { get; set; }

        [JsonProperty("plaintiff_phone")]
        public string PlaintiffPhone { get; set; }

        /// <summary>
        /// Nullable, unlike PlaintiffUserId, so a JSON null for "defendant_user_id" deserializes
        /// without error.
        /// </summary>
        [JsonProperty("defendant_user_id")]
        public int? DefendantUserId { get; set; }

        [JsonProperty("defendant_first_name")]
        public string DefendantFirstName { get; set; }

        [JsonProperty("defendant_last_name")]
        public string DefendantLastName { get; set; }

        [JsonProperty("defendant_email")]
        public string DefendantEmail { get; set; }

        [JsonProperty("defendant_phone")]
        public string DefendantPhone { get; set; }

        /// <summary>
        /// Invitation records from "casedefjurorinvitations", kept apart from AcceptedJurorList
        /// below, which is read from "jurors".
        /// </summary>
        [JsonProperty("casedefjurorinvitations")]
        public List<CaseParticipantDetail> JurorList { get; set; }

        [JsonProperty("casedocuments")]
        public List<Document> DocumentList { get; set; }

        [JsonProperty("time_for_voting")]
        public string TimeFrameForVote { get; set; }

        [JsonProperty("rebuttal_text")]
        public string RebuttalText { get; set; }

        [JsonProperty("is_pvt_or_pub")]
        public bool IsPrivate { get; set; }

        /// <summary>
        /// Nullable, so an absent or null "abuse" value stays null rather than becoming false.
        /// </summary>
        [JsonProperty("abuse")]
        public bool? IsAbusive { get; set; }

        [JsonProperty("jurors")]
        public List<Juror> AcceptedJurorList { get; set; }
    }
}
