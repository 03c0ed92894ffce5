/*
 * Paged invitation-list request, sending page number, page size, a numeric status filter and a
 * type string under their JSON keys.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class InvitationRequest : BaseRequest
    {
        [JsonProperty("paged")]
        public int PageNumber { get; set; }

        [JsonProperty("limit")]
        public int Limit { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
