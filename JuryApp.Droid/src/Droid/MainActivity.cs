/*
 * Hosts the Xamarin.Forms app on Android. OnCreate sets up layouts, Forms, popups, Facebook,
 * Essentials, AppsFlyer, image caching, current-activity tracking and the notification channel
 * before LoadApplication. It then reads any push payload in the launching intent and routes it to
 * the visible page. The other overrides pass activity results, permission results and back presses
 * to the plugins that need them. Two MessagingCenter subscriptions let shared code switch the
 * window's soft input mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using JuryApp.Core.Models;
using Plugin.InAppBilling;
using JuryApp.Views;
using Permission = Android.Content.PM.Permission;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Com.Appsflyer;
using Android.Gms.Common;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Plugin.Permissions;
using Plugin.FacebookClient;
using Rg.Plugins.Popup.Services;
using FFImageLoading.Config;
using FFImageLoading;
using Rg.Plugins.Popup;
using FFImageLoading.Forms.Platform;
using JuryApp.Droid.Helpers;
using AndroidApp = Android.App.Application;
using Android.Views;

namespace JuryApp.Droid
{
    /// <summary>
    /// Orientation and screen-size changes are handled in place, so rotation does not recreate the
    /// activity. The screen is locked to portrait. With SingleTop, an intent aimed at an instance
    /// already on top reuses it, so OnCreate and its push handling run only for a new instance.
    /// </summary>
    [Activity(Label = "JuryApp",
        Theme = "@style/MainTheme",
        MainLauncher = false,
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize,
        ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait,
        LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These layout resources are assigned before base.OnCreate so the Forms activity has
            // them when it builds its tab bar and toolbar.
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            // Forms flags take effect only if they are set before Forms.Init.
            Xamarin.Forms.Forms.SetFlags("SwipeView_Experimental");

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Popup.Init(this, savedInstanceState);
            FacebookClientManager.Initialize(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // The AppsFlyer app id is read from a string resource, and the same value goes to both
            // Init and StartTracking.
            var geneeratedKeyByAppflyer = Resources.GetString(Resource.String.appsflyer_app_id);
            AppsFlyerLib.Instance.Init(geneeratedKeyByAppflyer, new AppsFlyerConversionDelegate(this), this.Application);
            AppsFlyerLib.Instance.StartTracking(this.Application, geneeratedKeyByAppflyer);

            CachedImageRenderer.InitImageViewHandler();

            InitMessageEventSubscriptions();

            // Display cutout modes exist only from API 28. ShortEdges lets content extend into a
            // cutout on the short edges of the screen.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.P)
            {
                Window.Attributes.LayoutInDisplayCutoutMode = LayoutInDisplayCutoutMode.ShortEdges;
            }

            // Registering this activity lets plugins that ask CrossCurrentActivity for the
            // foreground activity reach it.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Activity = this;
            CachedImageRenderer.Init(false);

            // Cached images stay on disk for 60 days, and all FFImageLoading verbose logging is
            // turned off.
            Configuration config = new Configuration
            {
                DiskCacheDuration = TimeSpan.FromDays(60),
                VerboseLogging = false,
                VerbosePerformanceLogging = false,
                VerboseMemoryCacheLogging = false,
                VerboseLoadingCancelledLogging = false,
            };
            ImageService.Instance.Initialize(config);

            // The return value is ignored here. The call's only effect is Finish when the error
            // cannot be resolved by the user, and the rest of OnCreate still runs.
            IsPlayServicesAvailable();

            CreateNotificationChannel();

            // App must exist before HandleFcmNotification and the soft-input setting, because both
            // use Application.Current.
            LoadApplication(new App());

            HandleFcmNotification();

            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }

        /// <summary>
        /// Reads the "customdata" bundle from the launching intent and acts only when it contains
        /// "type_id". A missing message, caseid or count key, or a non-integer value, throws inside
        /// the try. That exception is swallowed, so the notification is silently dropped.
        /// </summary>
        private void HandleFcmNotification()
        {
            if (Intent.Extras != null)
            {
                Bundle passedBundle = Intent.GetBundleExtra("customdata");
                if (passedBundle != null)
                {
                    // Flattens the bundle into a dictionary holding each key and its boxed value.
                    Dictionary<string, object> data = passedBundle.KeySet().ToDictionary(key => key, key => passedBundle.Get(key));
                    if (data != null && data.Count() > 0)
                    {
                        if (data.ContainsKey("type_id"))
                        {
                            try
                            {
                                // IsFromBg is set to true because every payload handled here comes
                                // from intent extras. Numeric fields are parsed from their string
                                // forms, so a type_id of "3" becomes NotificationType 3.
                                PushStructure responseData = new PushStructure();
                                responseData.IsFromBg = true;
                                responseData.NotificationType = int.Parse(data["type_id"].ToString());
                                responseData.Message = data["message"].ToString();
                                responseData.CaseId = int.Parse(data["caseid"].ToString());
                                responseData.NotificationCount = int.Parse(data["user_notification_count"].ToString());
                                responseData.InvitationCount = int.Parse(data["user_invitation_count"].ToString());
                                HandlePushData(responseData);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skips null payloads and null or empty messages. For a master-detail page it delivers the
        /// payload to the detail page if that is a BaseView. Otherwise it delivers to the current
        /// page if that page is a BaseView. Any other page type gets nothing.
        /// </summary>
        private static void HandlePushData(PushStructure PushData)
        {
            if (PushData != null && PushData.Message != string.Empty && PushData.Message != null)
            {
                NavigationPage nav = Xamarin.Forms.Application.Current.MainPage as NavigationPage;
                if (nav.CurrentPage is MasterDetailPage)
                {
                    MasterDetailPage masterpage = nav.CurrentPage as MasterDetailPage;
                    if (masterpage != null)

                    {
                        if (masterpage.Detail is BaseView)
                        {
                            BaseView basepage = masterpage.Detail as BaseView;
                            if (basepage != null)

                                basepage.HandlingPushMessages(PushData.NotificationType, PushData);
                            // Once the detail has been checked, the method stops here and the
                            // BaseView branch below is not tried.
                            return;
                        }
                    }
                }
                else if (nav.CurrentPage is BaseView)
                {
                    BaseView basepage = nav.CurrentPage as BaseView;
                    if (basepage != null)

                        basepage.HandlingPushMessages(PushData.NotificationType, PushData);
                }
            }
        }
        /// <summary>
        /// Forwards each result first to the Facebook client and then to in-app billing. An
        /// exception from either is caught and ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);
            try
            {
                FacebookClientManager.OnActivityResult(requestCode, resultCode, intent);
                InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, intent);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true only when Play Services reports Success.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (!GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    Finish();
                }

                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Creates a high-importance channel that is public on the lock screen, with its id and
        /// name taken from string resources. Creating a channel whose id already exists does not
        /// add a duplicate.
        /// </summary>
        void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            var notificationManager = (global::Android.App.NotificationManager)GetSystemService(Context.NotificationService);

            var channel = new global::Android.App.NotificationChannel(this.Resources.GetString(Resource.String.pushNotification_ChannelID), this.Resources.GetString(Resource.String.pushNotification_ChannelName), global::Android.App.NotificationImportance.High)
            {
                LockscreenVisibility = NotificationVisibility.Public
            };

            notificationManager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Shared code sends "SoftInputReset" to make both the window and the Forms platform
        /// setting resize with the keyboard again. It sends "SoftInputAdjustNothing" to keep the
        /// layout fixed while the keyboard is shown.
        /// </summary>
        private void InitMessageEventSubscriptions()
        {
            MessagingCenter.Subscribe<EventArgs>(this, "SoftInputReset", args =>
            {
                Window.SetSoftInputMode(SoftInput.AdjustResize);
                Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
            });
            MessagingCenter.Subscribe<EventArgs>(this, "SoftInputAdjustNothing", args =>
            {
                Window.SetSoftInputMode(SoftInput.AdjustNothing | SoftInput.StateUnspecified);
            });
        }

        /// <summary>
        /// Passes permission results to Essentials and the Permissions plugin. It then re-registers
        /// this activity as current, because the permission dialog briefly took the foreground.
        /// </summary>
        public override void OnRequestPermissionsResult(
            int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            CrossCurrentActivity.Current.Activity = this;
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// When SendBackPressed returns true a popup is open, and the top popup is popped.
        /// Otherwise the supplied callback runs the default back behaviour.
        /// </summary>
        public override void OnBackPressed()
        {
            if (Popup.SendBackPressed(() => { base.OnBackPressed(); }))
            {
                PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
