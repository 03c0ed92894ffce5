/*
 * Request body that sets or clears the abuse flag on the case given by "caseid".
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class ReportAbuseRequest : BaseRequest
    {
        [JsonProperty("caseid")]
        public int CaseId { get; set; }

        [JsonProperty("abuse")]
        public bool ReportAbuse { get; set; }
    }
}
