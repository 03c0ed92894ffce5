/*
 * Password reset payloads: the request carries only the email under "email", and the response
 * holds just the status fields from BaseResponse.
 */
using Newtonsoft.Json;
namespace JuryApp.Core.Models
{
        public class ForgotPasswordRequest: BaseRequest
        {
                [JsonProperty ("email")]
                public string Email
                {
                        get;
                        set;
                }
            
                public ForgotPasswordRequest (string email)
                {
                        Email = email;
                }
            
        }
        public class ForgotPasswordResponse : BaseResponse
        {
            
        }
}
