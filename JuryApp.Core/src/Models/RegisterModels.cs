/*
 * Sign-up payloads: the request flattens a User, including its password fields, device details and
 * any Facebook or Apple identity, into one snake_case JSON body, and the response returns the
 * created User under "Data". The same request type serves normal, social and Apple sign-ups, and
 * signupType states which kind it is.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;
using JuryApp.Core.Helpers;

namespace JuryApp.Core.Models
{
        public class RegisterRequest:BaseRequest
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
                
                [JsonProperty ("email")]
                public string Email
                { get; set; }
                
                [JsonProperty ("password")]
                public string Password
                { get; set; }
                
                [JsonProperty ("confirm_password")]
                public string ConfirmPassword
                { get; set; }
                
                /// <summary>
                /// Sent as "phone_number", whereas ProfileUpdateRequest uses "phone" for the same
                /// value.
                /// </summary>
                [JsonProperty ("phone_number")]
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
                
                [JsonProperty ("accept_agreement")]
                public bool AcceptAgreement
                { get; set; }
                
                /// <summary>
                /// Holds the lowercased sign-up kind; User itself reads this kind back
                /// case-insensitively.
                /// </summary>
                [JsonProperty ("signupType")]
                public string SignUpType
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
            
                [JsonProperty ("fb_id")]
                public string FacebookId
                { get; set; }
            
                [JsonProperty ("apple_id")]
                public string AppleId
                { get; set; }
            
                [JsonProperty ("fb_token")]
                public string FacebookToken
                { get; set; }
            

                /// <summary>
                /// Copies all values at construction, so later edits to the User do not reach this
                /// request. A null user throws a NullReferenceException.
                /// </summary>
                public RegisterRequest (User user)
                {
                        FirstName = user.FirstName;
                        LastName = user.LastName;
                        UserName = user.UserName;
                        Email = user.Email;
                        // Password and ConfirmPassword are excluded from the SQLite table by
                        // [Ignore], so they must be set on the User instance that is passed in.
                        Password = user.Password;
                        ConfirmPassword = user.ConfirmPassword;
                        PhoneNumber = JuryAppUtils.ClearPhoneNumberMask (user.Phone);
                        City = user.City;
                        Address = user.Address;
                        State = user.StateCode;
                        ZipCode = user.Zip;
                        // The agreement flag comes from User.TermsAndUse.
                        AcceptAgreement = user.TermsAndUse;
                        // The device type and ID are read from JuryAppUtils, through User's
                        // computed properties, at the moment the request is built.
                        DeviceType = user.DeviceType;
                        DeviceID = user.DeviceId;
                        // SignUpType is derived from User.SignUpTypeString, so a null or
                        // unrecognised string yields Normal. The enum name is then lowercased; for
                        // example, SignUpType.Apple becomes "apple".
                        SignUpType = user.SignUpType.ToString().ToLower();
                        // The push token comes from User.FCMToken.
                        PushToken = user.FCMToken;
                        IsJurorPrivate = user.IsJurorForPrivateCase;
                        IsJurorPublic= user.IsJurorForPublicCase;
                        // Social identifiers are copied as they are, and stay null when the User
                        // has none.
                        FacebookId = user.FacebookId;
                        FacebookToken = user.FacebookToken;
                        AppleId = user.AppleId;
                }
        }

        public class RegisterResponse : BaseResponse
        {
                [JsonProperty ("Data")]
                public User Data
                { get; set; }
        }
      
}
