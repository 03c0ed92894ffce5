using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    /// <summary>
    /// Carries only the "verify" flag; a missing field deserializes to false, so absence reads as
    /// not verified.
    /// </summary>
    public class AppleVerification
    {        
        /// <summary>
        /// Gets or sets whether the verification succeeded.
        /// </summary>
        /// <value>Whether the verification succeeded.</value>
        [JsonProperty("verify")]
        public bool IsVerified { get; set; }
    }
}
