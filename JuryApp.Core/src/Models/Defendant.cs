using JuryApp.Core.Helpers;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
	/// <summary>
	/// A user who can be picked as defendant or juror, as returned by user search.
	/// </summary>
	public class Defendant:BaseModel
    {
        #region MemberVariable
        private int? _defendantId;
        private string _defendantName;
        private string _defendantImage;
        private string _email;
        private int _isJurorPrivate;
        private int _isJurorPublic;
        private string _city;
        private string _state;
        private string _pin;
        private string _phone;
        private bool _isSelected;
        #endregion MemberVariable

        #region PublicPropertie
        /// <summary>
        /// Gets or sets the name of the defendant.
        /// </summary>
        /// <value>The name of the defendant.</value>
        [JsonProperty("full_name")]
        public string DefendantName { get => _defendantName;
            set { _defendantName = value; }
        }
        /// <summary>
        /// Gets or sets the defendant image.
        /// </summary>
        /// <value>The defendant image.</value>
        [JsonProperty("profile_image")]
        public string DefendantImage {
            get
            {
                // A missing image is replaced once by the bundled placeholder icon and kept, so
                // the getter never returns null or empty.
                if (string.IsNullOrEmpty(_defendantImage))
                {
                    _defendantImage = "icn_prof_min";
                }
                return _defendantImage;
            }
            // Only the image and the selection raise change notifications; the other fields update
            // silently.
            set { SetProperty(ref _defendantImage, value); }
        }

        /// <summary>
        /// Selection state in the picker UI only; it has no JSON name.
        /// </summary>
        public bool IsSelected { get => _isSelected;
            set { SetProperty(ref _isSelected, value); }
        }
        /// <summary>
        /// Gets or sets the defendant identifier.
        /// </summary>
        /// <value>The defendant identifier.</value>
        [JsonProperty("id")]
        public int? DefendantId { get => _defendantId;
            set { _defendantId = value; }
        }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
        [JsonProperty("email")]
        public string Email { get => _email;
            set { _email = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is juror private.
        /// </summary>
        /// <value><c>true</c> if this instance is juror private; otherwise, <c>false</c>.</value>
        [JsonProperty("is_juror_private")]
        public int IsJurorPrivate { get => _isJurorPrivate;
            set { _isJurorPrivate = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is juror public.
        /// </summary>
        /// <value><c>true</c> if this instance is juror public; otherwise, <c>false</c>.</value>
        [JsonProperty("is_juror_public")]
        public int IsJurorPublic { get => _isJurorPublic;
            set { _isJurorPublic = value; }
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        [JsonProperty("state")]
        public string State { get => _state;
            set { _state = value; }
        }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>The city.</value>
        [JsonProperty("city")]
        public string City { get => _city;
            set { _city = value; }
        }

        /// <summary>
        /// Gets or sets the pin.
        /// </summary>
        /// <value>The pin.</value>
        [JsonProperty("pin")]
        public string Pin { get => _pin;
            set { _pin = value; }
        }
        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        /// <value>The phone.</value>
        [JsonProperty("phone")]
        public string Phone { get => _phone;
            set { _phone = value; }
        }
        #endregion PublicPropertie

    }
}
