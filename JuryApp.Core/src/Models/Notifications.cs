/*
 * Notification read from JSON: id, title, message and date map from the lowercase keys in the
 * attributes, and the JSON reader parses the date into NotificationDate.
 */
using System;
using JuryApp.Core.Helpers;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
	public class Notifications:BaseModel
    {
        #region PublicPropertie

        [JsonProperty("id")]
        public int NotificationId { get; set; }
        [JsonProperty("title")]
        public string NotificationTitle { get; set; }
        [JsonProperty("message")]
        public string NotificationMsg { get; set; }

        [JsonProperty("date")]
        public DateTime NotificationDate { get; set; }
        #endregion PublicPropertie
    }
}
