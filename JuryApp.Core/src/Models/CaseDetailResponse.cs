/*
 * Response envelope whose "Data" object deserializes into a single Case.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class CaseDetailResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public Case Data { get; set; }
    }
}
