using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    /// <summary>
    /// The store's signed purchase data, as the purchase verifier reads it.
    /// </summary>
    public class PurchaseSignedData
    {
        [JsonProperty("productId")]
        public string ProductID { get; set; }

        [JsonProperty("purchaseToken")]
        public string PurchaseToken { get; set; }
    }
}
