using System.Collections.Generic;
using JuryApp.Core.Helpers;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    /// <summary>
    /// Asks for all clarification entries of one case.
    /// </summary>
    public class ClarificationListRequest: BaseRequest
    {

        /// <summary>
        /// Gets or sets the case identifier.
        /// </summary>
        /// <value>The case identifier.</value>
        [JsonProperty("caseid")]
        public int CaseId { get; set; }
    }

    /// <summary>
    /// The thread for the case, as CaseClarification items.
    /// </summary>
    public class ClarificationListResponse: BaseResponse
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        [JsonProperty("Data")]
        public List<CaseClarification> Data { get; set; }

    }
}
