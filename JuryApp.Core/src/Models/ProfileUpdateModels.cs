/*
 * Profile edit payloads: the request is built from a User by copying its name, username, phone,
 * address and juror flags into snake_case keys, and the response returns the updated User under
 * "Data". Email, passwords, social IDs and tokens are not part of this request.
 */
using Newtonsoft.Json;
using JuryApp.Core.Helpers;
using System.Net.Http;

namespace JuryApp.Core.Models
{
        public class ProfileUpdateRequest:BaseRequest
        {

                [JsonProperty ("first_name")]
                public string FirstName
                { get; set; }
            
                [JsonProperty ("last_name")]
                public string LastName
                { get; set; }
            
                [JsonProperty ("username")]
                public string UserName
                { get; set; }
            
                [JsonProperty ("phone")]
                public string PhoneNumber
                { get; set; }
            
                [JsonProperty ("is_juror_private")]
                public bool IsJurorPrivate
                { get; set; }
            
                [JsonProperty ("is_juror_public")]
                public bool IsJurorPublic
                { get; set; }
            
                [JsonProperty ("city")]
                public string City
                { get; set; }
            
                [JsonProperty ("address")]
                public string Address
                { get; set; }
            
                [JsonProperty ("state")]
                public string State
                { get; set; }
            
                [JsonProperty ("zipcode")]
                public string ZipCode
                { get; set; }

                /// <summary>
                /// Reads every field from user, so a null user throws a NullReferenceException on
                /// the first assignment.
                /// </summary>
                public ProfileUpdateRequest (User user)
                {
                        FirstName = user.FirstName;
                        LastName = user.LastName;
                        UserName = user.UserName;
                        // The phone is passed through JuryAppUtils.ClearPhoneNumberMask before
                        // sending, while the other fields are copied as they are.
                        PhoneNumber = JuryAppUtils.ClearPhoneNumberMask (user.Phone);
                        City = user.City;
                        Address = user.Address;
                        // User keeps these values as StateCode and Zip (JSON "state" and "pin"),
                        // but this request sends them as "state" and "zipcode".
                        State = user.StateCode;
                        ZipCode = user.Zip;
                        // The juror flags map to "is_juror_private" and "is_juror_public".
                        IsJurorPrivate = user.IsJurorForPrivateCase;
                        IsJurorPublic = user.IsJurorForPublicCase;
                }
        }

        public class ProfileUpdateResponse : BaseResponse
        {
                [JsonProperty ("Data")]
                public User Data
                { get; set; }
        }
}
