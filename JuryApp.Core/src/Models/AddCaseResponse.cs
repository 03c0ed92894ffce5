/*
 * Wraps the add-case reply, exposing its JSON "Data" object as AddCaseDetail.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class AddCaseResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public AddCaseDetail Data { get; set; }
    }
}
