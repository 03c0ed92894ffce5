// Stands in for the Android head's (JuryApp.Droid) platform services that need Android or Firebase:
// Locale_Android, DeviceHelper, NotificationHelper and EventTrackerDroid, as small desktop twins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using JuryApp.Core.Common;
using JuryApp.Core.Interfaces;

namespace JuryApp.Host
{
    // Locale_Android reads Java's default locale; the desktop start is fixed to en-US.
    public class DesktopLocale : ILocale
    {
        public void SetLocale() => GetCurrent();

        public CultureInfo GetCurrent()
        {
            var ci = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            return ci;
        }

        // Android finishes its activities (Back on the root page); the host notes that the app closed.
        public void CloseAndroidApplication() => AppHost.Record("App closed");
    }

    public class DesktopDeviceHelper : IDeviceHelper
    {
        public DeviceModel GetDeviceModel() => DeviceModel.Unknown;
        public void ComposeMail(string Name, string Email, string Phone, string SelectedContactType, string Comments) { }
        public void SetBadgeNumber(int badgeNumber) { }
        public void UpdateBadgeNumber() { }
        public string GetFirebaseToken() => string.Empty;
        public string GetDeviceID() => "csijsdhsdsdhsjd";
        public void QuitApp() => AppHost.Record("App closed");
        public Uri OpenMap(string lat, string lon) => null;
    }

    public class DesktopNotificationHelper : INotificationHelper
    {
        public static int Cleared;
        public void ClearAllNotification() => Cleared++;
    }

    // Analytics are not sent anywhere.
    public class DesktopFirebaseAnalytics : IFirebaseAnalytics
    {
        public void SendEvent(string eventId) { }
        public void SendEvent(string eventId, string paramName, string value) { }
        public void SendEvent(string eventId, IDictionary<string, string> parameters) { }
    }
}
