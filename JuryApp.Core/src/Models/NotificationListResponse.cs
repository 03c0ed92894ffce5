using System.Collections.Generic;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class NotificationListResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public List<Notifications> Data { get; set; }

        [JsonProperty("Total")]
        public int Total { get; set; }
    }
}
