/*
 * Password change payloads: the request sends the current, new and confirmation passwords under
 * snake_case keys, and the response carries only BaseResponse's status.
 */
using Newtonsoft.Json;
namespace JuryApp.Core.Models
{
        public class ChangePasswordRequest : BaseRequest
        {
                [JsonProperty ("old_password")]
                public string CurrentPassword
                {
                        get;
                        set;
                }
            
                [JsonProperty ("new_password")]
                public string NewPassword
                {
                        get;
                        set;
                }

                [JsonProperty ("confirm_password")]
                public string ConfirmPassword
                { 
                        get; 
                        set;
                }

                /// <summary>
                /// Stores the three values exactly as passed; the JSON body is produced later by
                /// GetRequestContent.
                /// </summary>
                public ChangePasswordRequest (string currentPassword, string newPassword, string confirmPassword)
                {
                        CurrentPassword = currentPassword;
                        NewPassword = newPassword;
                        ConfirmPassword = confirmPassword;

                }
            
        }
        /// <summary>
        /// Adds no data, so callers read only Message and IsSuccess.
        /// </summary>
        public class ChangePasswordResponse : BaseResponse
        {
            
        }
}
