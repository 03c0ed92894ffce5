/*
 * Request body that asks for the documents of the case given by "caseid".
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class CaseDocumentListRequest : BaseRequest
    {
        [JsonProperty("caseid")]
        public int CaseId { get; set; }
    }
}
