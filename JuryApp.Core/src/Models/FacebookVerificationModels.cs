/*
 * Facebook account check payloads: the request sends the Facebook ID as "fbId" together with the
 * email, and the response returns a FacebookVerification under "Data".
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
        public class FacebookVerificationRequest: BaseRequest
        {
                [JsonProperty ("fbId")]
                public string Id
                { get; set; }
            
                [JsonProperty ("email")]
                public string Email
                { get; set; }

            
        }
        public class FacebookVerificationResponse : BaseResponse
        {
                [JsonProperty ("Data")]
                public FacebookVerification Data
                { get; set; }
        }
}
