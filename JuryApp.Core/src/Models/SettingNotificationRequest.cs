/*
 * Request body whose only field, sent as "status", is supplied through the constructor; declaring
 * that constructor removes the parameterless one.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class SettingNotificationRequest : BaseRequest
    {
        [JsonProperty("status")]
        public int NotificationEnable { get; set; }

        public SettingNotificationRequest(int notificationEnable)
        {
            NotificationEnable = notificationEnable;
        }
    }
}
