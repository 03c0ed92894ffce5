/*
 * Paged request for the defendant list, sending page number as "paged" and page size as "limit".
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class DefendantListRequest : BaseRequest
    {
        [JsonProperty("paged")]
        public int PageNumber { get; set; }

        [JsonProperty("limit")]
        public int Limit { get; set; }
    }
}
