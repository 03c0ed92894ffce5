/*
 * Response whose "Data" payload is a BadgeData, alongside BaseResponse's status fields.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class BadgeCountResponse : BaseResponse
    {
        [JsonProperty ("Data")]
        public BadgeData Data
        {
            get; set;
        }

    }
}
