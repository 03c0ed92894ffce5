/*
 * User profile that serves three roles at once. Json.NET maps it to and from snake_case fields,
 * SQLite-net stores it as a table keyed by UserID, and BaseModel notification lets some properties
 * inform listeners of changes. Members marked [Ignore] stay out of the table, so tokens, device
 * data, passwords and the notification setting are not persisted through it. Several string
 * setters trim their input. A few properties are computed: SignUpType from SignUpTypeString,
 * DeviceId and DeviceType from JuryAppUtils, and JurorAvailabilityText from the juror flags.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using JuryApp.Core.ResourceFiles;

namespace JuryApp.Core.Models
{
        public class User : BaseModel
        {
            
                /// <summary>
                /// Backing fields for the trimmed and the notifying properties below.
                /// </summary>
                private string _firstName;
                private string _lastName;
                private string _fullName;
                private string _email;
                private string _phone;
                private string _address;
                private string _userName;
                /// <summary>
                /// NotifyStatus starts as true, and its setter turns null into true, so it never
                /// reads as null.
                /// </summary>
                private bool _notifyStatus = true;
                private bool _termsAndUse;
                private string _imageDisplayUrl;

                /// <summary>
                /// Primary key of the SQLite table; the same value arrives in JSON as "user_id".
                /// </summary>
                [PrimaryKey]
                [JsonProperty ("user_id")]
                public int UserID
                { get; set; }
            
                /// <summary>
                /// Non-empty input is trimmed: "  Ann " is stored as "Ann", and "   " as an empty
                /// string, while null and empty pass through unchanged. This setter writes the
                /// field directly and raises no PropertyChanged.
                /// </summary>
                [JsonProperty ("first_name")]
                public string FirstName {
                        get {
                                return _firstName;
                        }
                        set {
                                _firstName = (!string.IsNullOrEmpty (value))? value.Trim () : value;
                        }
                }
            
                /// <summary>
                /// Uses the same trimming as FirstName, also without notification; FullName, Email,
                /// Phone, Address and UserName follow the same pattern.
                /// </summary>
                [JsonProperty ("last_name")]
                public string LastName {
                        get {
                                return _lastName;
                        }
                        set {
                                _lastName = (!string.IsNullOrEmpty (value))? value.Trim () : value;
                        }
                }
            
                [JsonProperty("full_name")]
                public string FullName {
                        get {
                                return _fullName;
                        }
                        set {
                                _fullName = (!string.IsNullOrEmpty (value))? value.Trim () : value;
                        }
                }

                /// <summary>
                /// Raw sign-up kind as exchanged in JSON and stored in the table; SignUpType reads
                /// and writes through it.
                /// </summary>
                [JsonProperty ("signupType")]
                public string SignUpTypeString
                { get; set; }

                /// <summary>
                /// Typed view of SignUpTypeString, kept out of JSON and the table so that the raw
                /// string is the only stored form.
                /// </summary>
                [Ignore,JsonIgnore]
                public SignUpType SignUpType
                {
                        get
                        {
                                // Names are matched case-insensitively, so "social" and "Social"
                                // both give Social, while null, empty or any other text falls back
                                // to Normal.
                                if(SignUpType.Social.ToString().Equals(SignUpTypeString,StringComparison.OrdinalIgnoreCase))
                                {
                                        return SignUpType.Social;
                                }
                                else if(SignUpType.Apple.ToString().Equals(SignUpTypeString,StringComparison.OrdinalIgnoreCase))
                                {
                                        return SignUpType.Apple;
                                }                          
                                else
                                {
                                        return SignUpType.Normal;
                                }
                        }
                                 
                        set
                        {
                                // Writes the enum name as it is, e.g. "Apple"; RegisterRequest
                                // lowercases it before sending.
                                SignUpTypeString = value.ToString();
                        }
                }
                
                [JsonProperty ("email")]
                public string Email {
                        get {
                                return _email;
                        }
                        set {
                                _email = (!string.IsNullOrEmpty (value))? value.Trim () : value;
                        }
                }
                
                /// <summary>
                /// Stored trimmed but otherwise unchanged; requests pass it through
                /// JuryAppUtils.ClearPhoneNumberMask when sending.
                /// </summary>
                [JsonProperty ("phone")]
                public string Phone {

                        get {
                                return _phone;
                        }
                        set {
                                _phone =(!string.IsNullOrEmpty (value))? value.Trim () : value;
                        }
                }
                
                [JsonProperty ("address")]
                public string Address {
                        get {
                                return _address;
                        }
                        set {
                                _address = (!string.IsNullOrEmpty (value))? value.Trim () : value;
                        }
                }

                /// <summary>
                /// City, state and zip are stored untrimmed. The zip travels as "pin" here but as
                /// "zipcode" in requests.
                /// </summary>
                [JsonProperty ("city")]
                public string City
                { get; set; }
                
                [JsonProperty ("state")]
                public string StateCode
                { get; set; }
                
                [JsonProperty ("pin")]
                public string Zip
                { get; set; }
                
                [JsonProperty ("username")]
                public string UserName {
                        get {
                                return _userName;
                        }
                        set {
                                _userName = (!string.IsNullOrEmpty (value))? value.Trim () : value;
                        }
                }
            
                [JsonProperty ("is_juror_private")]
                public bool IsJurorForPrivateCase
                { get; set; }
            
                [JsonProperty ("is_juror_public")]
                public bool IsJurorForPublicCase
                { get; set; }
                
                /// <summary>
                /// Goes through SetProperty, so a different value raises PropertyChanged for
                /// ImageDisplayUrl, while an equal value does nothing.
                /// </summary>
                [JsonProperty ("profile_image")]
                public string ImageDisplayUrl {
                        get {
                                return _imageDisplayUrl;
                        }
                        set {
                                SetProperty (ref _imageDisplayUrl, value);
                        }
                }

            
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
                /// Push token read or written as "push_token"; [Ignore] keeps it out of the table.
                /// </summary>
                [Ignore,JsonProperty ("push_token")]
                public string FCMToken
                { get; set; }
            
                /// <summary>
                /// Computed on every read from JuryAppUtils, so it has no setter, and an incoming
                /// device_id value is not stored on this object.
                /// </summary>
                [Ignore,JsonProperty ("device_id")]
                public string DeviceId
                        => JuryAppUtils.DeviceId;
            
                /// <summary>
                /// Likewise computed from JuryAppUtils.DeviceType on each read.
                /// </summary>
                [Ignore,JsonProperty ("device_type")]
                public int DeviceType
                        => JuryAppUtils.DeviceType;
            
                /// <summary>
                /// Filled from "accesstoken", "jwt_token" and "token_expiry" when a reply's User
                /// carries them; [Ignore] keeps all three out of the table row.
                /// </summary>
                [Ignore,JsonProperty ("accesstoken")]
                public string AccessToken
                {
                        get;
                        set;
                }
            
                [Ignore,JsonProperty ("jwt_token")]
                public string RefreshToken
                {
                        get;
                        set;
                }
            
                [Ignore,JsonProperty ("token_expiry")]
                public string TokenExpiry
                {
                        get;
                        set;
                }

                /// <summary>
                /// Nullable only at the JSON edge: a null value becomes true through the setter,
                /// and the getter always returns a value.
                /// </summary>
                [Ignore,JsonProperty ("notify_status")]
                public bool? NotifyStatus
                { 
                        get
                        {
                                return _notifyStatus; 
                        }
                        set
                        {
                                // value ?? true maps null to true before the comparison, so
                                // setting null on a true status raises no event.
                                SetProperty (ref _notifyStatus, value??true);
                        }
                    
                }

                /// <summary>
                /// Client-side members excluded from the table: PaymentOption, Password,
                /// TermsAndUse and ConfirmPassword.
                /// </summary>
                [Ignore]
                public bool PaymentOption
                {
                        get;
                        set;
                }
            
                /// <summary>
                /// Set during sign-up and copied into RegisterRequest; ConfirmPassword below is
                /// copied the same way.
                /// </summary>
                [Ignore]
                public string Password
                {
                        get;
                        set;
                }

                /// <summary>
                /// Notifies through SetProperty; RegisterRequest sends this value as
                /// "accept_agreement".
                /// </summary>
                [Ignore]
                public bool TermsAndUse
                {
                        get
                        {
                                return _termsAndUse;
                        }
                        set
                        {
                                SetProperty (ref _termsAndUse, value);
                        }
                }
            
                [Ignore]
                public string ConfirmPassword
                {
                        get;
                        set;
                }

        
                /// <summary>
                /// Builds a display line from AppResources strings: AvailableAsJuror, then a space,
                /// then the case kind. For example, private true and public false gives
                /// AvailableAsJuror + " " + PrivateCases. With neither flag set, it returns an
                /// empty string.
                /// </summary>
                public string JurorAvailabilityText
                {
                        get
                        {
                                // Both flags are checked first so that the combined text takes
                                // precedence over either single one.
                                if(IsJurorForPrivateCase && IsJurorForPublicCase)
                                {
                                        return  $"{AppResources.AvailableAsJuror} {AppResources.PrivateAndPublicCases}";
                                }
                                else if(IsJurorForPrivateCase)
                                {
                                        return $"{AppResources.AvailableAsJuror} {AppResources.PrivateCases}";
                                }
                                else if(IsJurorForPublicCase)
                                {
                                        return $"{AppResources.AvailableAsJuror} {AppResources.PublicCases}";
                                }
                                return string.Empty;
                        }
                }
        }
}
