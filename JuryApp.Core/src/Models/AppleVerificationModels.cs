/*
 * Apple ID check payloads: the request sends the ID under "appleId", and the response returns an
 * AppleVerification under "Data".
 */
using Newtonsoft.Json;
namespace JuryApp.Core.Models
{
        public class AppleVerificationRequest : BaseRequest
        {
                [JsonProperty ("appleId")]
                public string Id
                { get; set; }

            
        }
        public class AppleVerificationResponse : BaseResponse
        {
                [JsonProperty ("Data")]
                public AppleVerification Data
                { get; set; }
        }
}
