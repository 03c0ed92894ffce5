using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class NotificationListRequest : BaseRequest
    {
        [JsonProperty("paged")]
        public int PageNumber { get; set; }

        [JsonProperty("limit")]
        public int Limit { get; set; }
    }
}
