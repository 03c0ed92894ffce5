/*
 * Push token refresh payloads: the request sends the new token under "push_token", and the
 * response returns a User under "Data".
 */
using Newtonsoft.Json;
namespace JuryApp.Core.Models
{
    public class UpdateTokenRequest : BaseRequest
        {
                [JsonProperty ("push_token")]
                public string PushToken
                { get; set; }
            
                /// <summary>
                /// Stores the token as given, including null.
                /// </summary>
                public UpdateTokenRequest (string pushtoken)
                {
                        PushToken = pushtoken;
                }

            
        }
    public class UpdateTokenResponse : BaseResponse
        {
                [JsonProperty ("Data")]
                public User Data
                {
                       get; set;
                }
            
        }
}
