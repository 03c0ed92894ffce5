/*
 * Request body that asks for one case's details by its "caseid".
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class CaseDetailRequest : BaseRequest
    {
        [JsonProperty("caseid")]
        public int CaseId { get; set; }
    }
}
