/*
 * Starts the app and handles Firebase push messages. SplashActivity initialises Xamarin.Forms and
 * starts MainActivity, forwarding any launch extras under "customdata". MyFirebaseMessagingService
 * builds a PushStructure from each message's data. While the app is in the foreground, it hands
 * that structure to the current BaseView. Otherwise it posts a notification whose tap opens
 * SplashActivity with the message data as extras, which then reach MainActivity by the same
 * forwarding. New tokens are stored in Settings and passed on through JuryAppUtils.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Xamarin.Forms;
using Firebase.Messaging;
using Android.Util;
using JuryApp.Core.Helpers;
using JuryApp.Core.Models;
using JuryApp.Views;
using Xamarin.Forms.Platform.Android;
using JuryApp.Core.Interfaces;
using JuryApp.Droid.Localization;
using Android.Widget;
using JuryApp.Controls;
using Android.Graphics;
using Android.Text;

namespace JuryApp.Droid
{
    /// <summary>
    /// NoHistory drops the splash from the back stack once MainActivity starts, so Back never
    /// returns to it.
    /// </summary>
    [Activity(Theme = "@style/MainTheme.Splash", Icon = "@drawable/icon", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Flags must be set before Forms.Init for the experimental SwipeView to be enabled.
            Forms.SetFlags("SwipeView_Experimental");

            Forms.Init(this, bundle);

            LoadActivity();
        }

        private void LoadActivity()
        {
            try
            {
                // Extras are present when the app is opened from a notification built by
                // SendNotification. The whole bundle is nested as one extra rather than copied key
                // by key.
                if (Intent.Extras != null)
                {
                    try
                    {
                        var extras = Intent.Extras;
                        var intent = new Intent(this, typeof(MainActivity));
                        intent.PutExtra("customdata", extras);
                        this.StartActivity(intent);
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    this.StartActivity(typeof(MainActivity));
                }
            }
            catch (System.Exception)
            {

            }
        }
    }

    /// <summary>
    /// Receives Firebase messaging events. The data keys message, type_id, caseid,
    /// user_notification_count and user_invitation_count are read into a PushStructure.
    /// </summary>
    [Service, IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        private const string TAG = "MyFirebaseMsgService";

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);

            var messageBody = message.GetNotification()?.Body;

            Log.Debug(TAG, "Notification Message Body: " + messageBody);

            var push = new PushStructure
            {
                IsFromBg = false,
                Message = message.Data["message"],
                NotificationType = JuryAppUtils.GetIntDataFromDictionary(message.Data, "type_id"),
                CaseId = JuryAppUtils.GetIntDataFromDictionary(message.Data, "caseid"),
                NotificationCount = JuryAppUtils.GetIntDataFromDictionary(message.Data, "user_notification_count"),
                InvitationCount = JuryAppUtils.GetIntDataFromDictionary(message.Data, "user_invitation_count")
            };

            // In the foreground no system notification is posted. The push goes to the visible
            // page, or to the Detail of a MasterDetailPage, and is dropped if that page is not a
            // BaseView.
            if (JuryAppUtils.AppForegroundStatus)
            {
                var appNavigationPage = Xamarin.Forms.Application.Current.MainPage as NavigationPage;

                if (appNavigationPage.CurrentPage is MasterDetailPage)
                {
                    if (appNavigationPage.CurrentPage is MasterDetailPage masterDetailPage && masterDetailPage.Detail is BaseView baseView)
                    {
                        baseView.HandlingPushMessages(push.NotificationType, push);
                    }
                }
                else if (appNavigationPage.CurrentPage is BaseView)
                {
                    if (appNavigationPage.CurrentPage is BaseView baseView)
                    {
                        baseView.HandlingPushMessages(push.NotificationType, push);
                    }
                }
            }
            else
            {
                // The id joins the digits of the type and the case id: type 3 with case 45 gives
                // "345", so 345. A string too long for an int makes TryParse fail and leaves the
                // id at 0.
                int.TryParse(push.NotificationType.ToString() + push.CaseId.ToString(), out int notificationId);

                SendNotification(notificationId, push.Message, message.Data);
            }
        }

        // Firebase calls this when the registration token is first issued or later refreshed.
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);

            SendRegistrationToServer(token);
        }

        void SendRegistrationToServer(string token)
        {
            // The token is kept locally in Settings before being passed to
            // JuryAppUtils.UpdateDeviceToken.
            Settings.FCMToken = token;

            JuryAppUtils.UpdateDeviceToken(token);
        }

        private void SendNotification(int notificationId, string messageBody, IDictionary<string, string> data)
        {
            string channelName = Resources.GetString(Resource.String.default_notification_channel_name);
            string channelId = Resources.GetString(Resource.String.default_notification_channel_id);

            // The tap reopens SplashActivity with ClearTop. Each data pair becomes a string extra,
            // which LoadActivity then bundles for MainActivity.
            Intent intent = new Intent(this, typeof(SplashActivity));
            intent.AddFlags(ActivityFlags.ClearTop);

            foreach (string key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }

            // The notification's id is the request code, so each shown notification keeps its own
            // extras; UpdateCurrent refreshes only the one that a later push with the same id replaces.
            PendingIntent pendingIntent = PendingIntent.GetActivity(this, notificationId, intent, PendingIntentFlags.UpdateCurrent);

            var notificationManager = NotificationManager.FromContext(this);

            Notification.Builder notificationBuilder;

            // From build code O (API 26) a channel is required. It is fetched by id and, when
            // missing, created with high importance, vibration, lights and public lock-screen
            // visibility.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var notificationChannel = notificationManager.GetNotificationChannel(channelId);

                if (notificationChannel == null)
                {
                    notificationChannel = new NotificationChannel(channelId, channelName, NotificationImportance.High);
                    notificationChannel.EnableVibration(true);
                    notificationChannel.EnableLights(true);
                    notificationChannel.LockscreenVisibility = NotificationVisibility.Public;
                    notificationManager.CreateNotificationChannel(notificationChannel);
                }
                else
                {
                    notificationChannel.EnableVibration(true);
                    notificationChannel.EnableLights(true);
                    notificationChannel.LockscreenVisibility = NotificationVisibility.Public;
                    notificationManager.CreateNotificationChannel(notificationChannel);
                }

                notificationBuilder = new Notification.Builder(this, channelId)
                    .SetSmallIcon(Resource.Drawable.icon_jury_box)
                    .SetContentTitle("JuryApp")
                    .SetContentText(messageBody)
                    .SetAutoCancel(true)
                    .SetContentIntent(pendingIntent)
                    .SetChannelId(channelId);
            }
            else
            {
                notificationBuilder = new Notification.Builder(this)
                    .SetSmallIcon(Resource.Drawable.icon_jury_box)
                    .SetContentTitle("JuryApp")
                    .SetContentText(messageBody)
                    .SetAutoCancel(true)
                    .SetContentIntent(pendingIntent);
            }

            // Notifying with an id that is already shown replaces that notification, so pushes
            // with the same type and case collapse into one.
            notificationManager.Notify(notificationId, notificationBuilder.Build());
        }
    }
}
