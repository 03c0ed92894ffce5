/*
 * Models for Facebook sign-in data. FacebookProfileDetail maps profile fields from JSON,
 * FacebookProfilePicResponse wraps one profile under a lowercase "data" key, and
 * FacebookVerification reads a "verify" flag.
 */
using Newtonsoft.Json;
using Plugin.FacebookClient;

namespace JuryApp.Core.Models
{
    public class FacebookProfileDetail
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("id")]
        public string FacebookId { get; set; }

        [JsonProperty("url")]
        public string ProfilePicUrl { get; set; }

        /// <summary>
        /// JsonIgnore keeps the token, picture bytes and action status out of JSON, so these three
        /// are set in code rather than read from the profile reply.
        /// </summary>
        [JsonIgnore]
        public string FacebookToken { get; set; }

        [JsonIgnore]
        public byte[] FacebookProfilePicData { get; set; }

        [JsonIgnore]
        public FacebookActionStatus? ActionStatus { get; set; }
    }

    public class FacebookProfilePicResponse
    {
        [JsonProperty("data")]
        public FacebookProfileDetail Data { get; set; }
    }

    public class FacebookVerification
    {
        [JsonProperty("verify")]
        public bool IsVerified { get; set; }
    }
}
