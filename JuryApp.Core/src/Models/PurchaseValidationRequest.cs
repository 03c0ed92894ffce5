using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    /// <summary>
    /// PurchaseValidationRequest.
    /// </summary>
    public class PurchaseValidationRequest : BaseRequest
    {
        /// <summary>
        /// Gets or sets the product identifier.
        /// </summary>
        /// <value>The product ID.</value>
        [JsonProperty("productId")]
        public string ProductID { get; set; }

        /// <summary>
        /// Gets or sets the receipt code.
        /// </summary>
        /// <value>The receipt code.</value>
        [JsonProperty("recieptcode")]
        public string ReceiptCode { get; set; }

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        [JsonProperty("platform")]
        public string DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the case identifier.
        /// </summary>
        /// <value>The case ID.</value>
        [JsonProperty("caseid")]
        public string CaseID { get; set; }

        /// <summary>
        /// Gets or sets the transaction identifier.
        /// </summary>
        /// <value>The transaction ID.</value>
        [JsonProperty("transaction_id")]
        public string TransactionID { get; set; }

        /// <summary>
        /// Copies every field from purchaseInfo one to one, so purchaseInfo must not be null or
        /// construction throws. The JSON names are part of the wire contract, including the
        /// "recieptcode" spelling, so renaming a property is safe but changing a JsonProperty
        /// string changes what the server receives.
        /// </summary>
        public PurchaseValidationRequest(PurchaseInfo purchaseInfo)
        {
			ProductID = purchaseInfo.ProductID;
			ReceiptCode = purchaseInfo.ReceiptCode;
			DeviceType = purchaseInfo.DeviceType;
			CaseID = purchaseInfo.CaseID;
			TransactionID = purchaseInfo.TransactionID;
        }
    }
}
