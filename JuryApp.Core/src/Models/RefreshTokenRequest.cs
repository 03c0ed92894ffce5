using JuryApp.Core.Helpers;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    /// <summary>
    /// Sent to get a new access token; the device id ties the token to this install.
    /// </summary>
    public class RefreshTokenRequest : BaseRequest
    {
        #region PublicPropertie
        /// <summary>
        /// Gets or sets the refresh token.
        /// </summary>
        /// <value>The refresh token.</value>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        [JsonProperty("device_id")]
        public string DeviceID { get; set; }

        #endregion PublicPropertie
    }
}
