/*
 * Holds the user's notification and invitation counts, read from two integer JSON fields.
 */
using Newtonsoft.Json;
namespace JuryApp.Core.Models
{
    public class BadgeData
    {
        [JsonProperty("user_notification_count")]
        public int NotificationCount { get; set; }

        [JsonProperty("user_invitation_count")]
        public int InvitationCount { get; set; }
    }
}
