/*
 * Paged, filterable request for a case list, sending page number, page size, user role, ongoing
 * status and search text, each under its own JSON key.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class CaseListRequest : BaseRequest
    {
        [JsonProperty("paged")]
        public int PageNumber { get; set; }

        [JsonProperty("limit")]
        public int Limit { get; set; }

        [JsonProperty("usertype")]
        public string UserRole { get; set; }

        [JsonProperty("ongoing")]
        public string CaseStatus { get; set; }

        [JsonProperty("searchTerm")]
        public string SearchText { get; set; }
    }
}
