using Android.Content;
using Android.Support.V4.App;
using JuryApp.Core.Interfaces;
using Xamarin.Forms;

namespace JuryApp.Droid.DataHelper
{
    public class NotificationHelper : INotificationHelper
    {
        public void ClearAllNotification()
        {
            // Cancels every notification this app has posted.
            var manager = NotificationManagerCompat.From(global::Android.App.Application.Context);
            manager.CancelAll();
        }
    }
}
