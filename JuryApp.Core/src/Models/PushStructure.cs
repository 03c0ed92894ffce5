/*
 * Plain holder for a push message's type code, text, case id and two counts, raising no change
 * notifications.
 */
namespace JuryApp.Core.Models
{
    public class PushStructure
    {
        public int NotificationType { get; set; }
        public string Message { get; set; }
        public bool IsFromBg { get; set; }
        public int CaseId { get; set; }
        public int NotificationCount { get; set; }
        public int InvitationCount { get; set; }
    }
}
