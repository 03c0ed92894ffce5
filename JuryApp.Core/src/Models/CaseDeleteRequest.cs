/*
 * Request body naming the case to delete, sent under the "caseid" key.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class CaseDeleteRequest: BaseRequest
    {
        [JsonProperty("caseid")]
        public int CaseId { get; set; }
    }
}
