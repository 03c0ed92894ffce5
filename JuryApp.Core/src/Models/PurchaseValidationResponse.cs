using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    /// <summary>
    /// PurchaseValidationResponse.
    /// </summary>
    public class PurchaseValidationResponse:BaseResponse
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        [JsonProperty("Data")]
        public PaymentResponseData Data { get; set; }
    }
}
