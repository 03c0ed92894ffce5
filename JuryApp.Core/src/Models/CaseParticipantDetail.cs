/*
 * Holds two small models. CaseParticipantDetail describes one person's invitation to a case as
 * JSON-mapped fields: role, status, who invited them, vote and retribution. CodeAndDescription
 * pairs a code string with its description.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class CaseParticipantDetail
    {
        /// <summary>
        /// Nullable, so an entry whose "userid" is null still deserializes.
        /// </summary>
        [JsonProperty("userid")]
        public int? ParticipantId { get; set; }

        [JsonProperty("caseid")]
        public int CaseId { get; set; }

        [JsonProperty("user_type")]
        public int UserRole { get; set; }

        [JsonProperty("status")]
        public int InvitationStatus { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("invited_by")]
        public int InvitedByUserRole { get; set; }

        [JsonProperty("vote_to")]
        public int? VoteToUserRole { get; set; }

        [JsonProperty("retribution")]
        public string Retribution { get; set; }

        /// <summary>
        /// Kept as the raw string; Juror.RetributionDateDisplay parses the same key with the format
        /// MM-dd-yyyy HH:mm:ss.
        /// </summary>
        [JsonProperty("retribution_date")]
        public string RetributionDate { get; set; }

        [JsonProperty("username")]
        public string UserName { get; set; }

        /// <summary>
        /// These flags stay null when the JSON omits or nulls them, unlike the non-nullable flags
        /// of the same keys on Juror.
        /// </summary>
        [JsonProperty("is_juror_public")]
        public bool? AcceptsPublicCase { get; set; }

        [JsonProperty("is_juror_private")]
        public bool? AcceptsPrivateCase { get; set; }
    }

    public class CodeAndDescription
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public CodeAndDescription(string code, string description)
        {
            Code = code;
            Description = description;
        }
    }
}
