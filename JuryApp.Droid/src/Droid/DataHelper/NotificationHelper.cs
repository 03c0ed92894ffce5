/*
 * Registered with the Xamarin.Forms dependency service, this Android implementation of
 * INotificationHelper clears the app's posted notifications through NotificationManagerCompat.
 */
using Android.Content;
using AndroidX.Core.App;
using JuryApp.Core.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(JuryApp.Droid.DataHelper.NotificationHelper))]

namespace JuryApp.Droid.DataHelper
{
    public class NotificationHelper : INotificationHelper
    {
        public void ClearAllNotification()
        {
            // Cancels every notification this app has posted.
            var manager = NotificationManagerCompat.From(global::Android.App.Application.Context);
            // The manager is built from the application context, not an activity, so this call
            // needs no activity reference.
            manager.CancelAll();
        }
    }
}
