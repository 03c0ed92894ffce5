/*
 * A juror as shown in lists. It holds JSON fields for identity, contact details, case preferences
 * and experience, plus invitation state that the app sets. Several read-only display values are
 * derived from these fields. Image, experience and IsSelected are assigned through SetProperty
 * from BaseModel, while the other properties are plain. The display getters supply fallbacks: a
 * default image name, "< 1" for zero experience, a locally formatted retribution date, and a
 * masked phone number when there is no account id.
 */
using System;
using System.Globalization;
using JuryApp.Core.Common;
using JuryApp.Core.Helpers;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class Juror : BaseModel
    {
        bool _isSelected;
        string _jurorImage, _jurorExp;

        [JsonProperty("id")]
        public int? JurorId { get; set; }

        [JsonProperty("full_name")]
        public string JurorName { get; set; }

        [JsonProperty("username")]
        public string JurorUserName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("is_juror_private")]
        public bool AcceptsPrivateCase { get; set; }

        [JsonProperty("is_juror_public")]
        public bool AcceptsPublicCase { get; set; }

        [JsonProperty("profile_image")]
        public string JurorImageUrl
        {
            get 
            {
                // A null or empty image URL is replaced by "icn_prof_min" and stored in the field,
                // so later reads return that name without going through SetProperty.
                if (string.IsNullOrEmpty(_jurorImage))
                    _jurorImage = "icn_prof_min";
                
                return _jurorImage;
            }
            set => SetProperty(ref _jurorImage, value);
        }


        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("pin")]
        public string Pin { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("exp")]
        public string Experience 
        {
            get => _jurorExp;
            set => SetProperty(ref _jurorExp, value); 
        }

        [JsonProperty("retribution_date")]
        public string RetributionDate { get; set; }
        public string RetributionDateDisplay
        {
            get
            {
                if(!string.IsNullOrWhiteSpace(RetributionDate))
                {
                    // Expects a value like "03-15-2024 14:30:00", and any other shape throws a
                    // FormatException from this getter. The parsed value has Unspecified kind, so
                    // ToLocalTime treats it as UTC before converting; with a UTC local zone the
                    // example shows as "03/15/2024 02:30 PM".
                    var date = DateTime.ParseExact(RetributionDate, "MM-dd-yyyy HH:mm:ss", CultureInfo.InvariantCulture).ToLocalTime();
                    return date.ToString("MM/dd/yyyy hh:mm tt");
                }
                return string.Empty;
            }
        }

        public InvitationStatus InvitationStatus { get; set; }
        public bool IsInvitedByPlaintiff { get; set; }
        /// <summary>
        /// Always the negation of IsInvitedByPlaintiff, so each juror counts as invited by exactly
        /// one side.
        /// </summary>
        public bool IsInvitedByDefendant { get => !IsInvitedByPlaintiff; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
        public int? VoteToUserRole { get; set; }
        public string Retribution { get; set; }

        public string JurorExperience
        {
            get
            {
                // Only the exact string "0" becomes "< 1"; null, empty and every other value pass
                // through unchanged.
                if (!string.Equals(Experience, "0"))
                    return Experience;
                else
                    return "< 1";
            }
        }

        /// <summary>
        /// Deletion is allowed in every status except Accepted.
        /// </summary>
        public bool CanDeleteJuror => InvitationStatus != InvitationStatus.Accepted;
        public bool JurorAccepted => InvitationStatus == InvitationStatus.Accepted;
        public bool JurorDeclained => InvitationStatus == InvitationStatus.Rejected;
        public string JurorVisibileName
        {
            get
            {
                // Without an account id, the phone number is shown masked through
                // JuryAppUtils.GetMaskedPhoneNumber with argument 4 in place of a username.
                if (!JurorId.HasValue)
                {
                    return JuryAppUtils.GetMaskedPhoneNumber(Phone,4);
                }
                return JurorUserName;
            }
        }
    }
}
