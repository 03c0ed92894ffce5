/*
 * Login payloads: the request sends the credentials together with the device type, device ID and
 * push token, and the response returns the signed-in User under "Data".
 */
using Newtonsoft.Json;
using System.Net.Http;
namespace JuryApp.Core.Models
{
        public class LoginRequest : BaseRequest
        {
                [JsonProperty("email")]
                public string Email
                { get; set; }
            
                [JsonProperty("password")]
                public string Password
                { get; set; }
            
                [JsonProperty ("device_type")]
                public int DeviceType
                { get; set; }
            
                [JsonProperty ("device_id")]
                public string DeviceID
                { get; set; }
            
                [JsonProperty ("push_token")]
                public string PushToken
                { get; set; }
            
                /// <summary>
                /// The parameter order differs from the property order. The push token comes third,
                /// before the device type and device ID, so positional callers must follow this
                /// signature.
                /// </summary>
                public LoginRequest (string email, string password, string pushToken, int usrDeviceType, string userDeviceId)
                {
                        Email = email;
                        Password = password;
                        DeviceType = usrDeviceType;
                        DeviceID = userDeviceId;
                        PushToken = pushToken;
                }
        }

        /// <summary>
        /// Data fills a User, including its token fields when the reply carries them.
        /// </summary>
        public class LoginResponse : BaseResponse
        {
                [JsonProperty ("Data")]
                public User Data
                { get; set; }
        }

}
