using System.Collections.Generic;
using JuryApp.Core.Helpers;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    /// <summary>
    /// Posts one clarification message to a case.
    /// </summary>
    public class ClarificationAddRequest : BaseRequest
    {

        /// <summary>
        /// Gets or sets the case identifier.
        /// </summary>
        /// <value>The case identifier.</value>
        [JsonProperty("caseid")]
        public int CaseId { get; set; }

        /// <summary>
        /// The sender's role in the case, as an int.
        /// </summary>
        [JsonProperty("userType")]
        public int UserType { get; set; }


        /// <summary>
        /// Gets or sets the clarification message.
        /// </summary>
        /// <value>The clarification message.</value>
        [JsonProperty("clarification")]
        public string ClarificationMsg { get; set; }

        /// <summary>
        /// Id of the entry being answered, which threads replies together.
        /// </summary>
        [JsonProperty("parent")]
        public int Parent { get; set; }

    }

    /// <summary>
    /// The server returns the entries back as a list after adding one.
    /// </summary>
    public class ClarificationAddResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public List<CaseClarification> Data { get; set; }
    }
}
