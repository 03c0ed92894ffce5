/*
 * Exposes one synchronous, parameterless call that clears all notifications.
 */
namespace JuryApp.Core.Interfaces
{
    public interface INotificationHelper
    {
        void ClearAllNotification();
    }
}
