/*
 * Request body carrying defendant search text under the JSON key "param".
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class DefendantSearchRequest : BaseRequest
    {
        [JsonProperty("param")]
        public string SearchText { get; set; }
    }
}
