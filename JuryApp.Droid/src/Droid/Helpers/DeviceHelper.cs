/*
 * Android side of IDeviceHelper, registered with DependencyService. Most members return fixed
 * values or do nothing; QuitApp is the only one that acts, by finishing the main activity.
 */
using Android.Content;
using Android.Widget;
using Java.Security;
using JuryApp.Core.Common;
using JuryApp.Core.Interfaces;
using JuryApp.Droid;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(JuryApp.Droid.Helpers.DeviceHelper))]

namespace JuryApp.Droid.Helpers
{
    public class DeviceHelper : IDeviceHelper
    {
        public DeviceModel GetDeviceModel()
        {
            // Always reports an Android tablet, whatever the device.
            return DeviceModel.ANDROID_TAB;
        }

        /// <summary>
        /// Does nothing on Android.
        /// </summary>
        public void ComposeMail(string Name, string Email, string Phone, string SelectedContactType, string Comments)
        {
        }

        public void UpdateBadgeNumber()
        {
            //iOS Code, we dont need any implementation for android.
        }

        public void SetBadgeNumber(int badgeNumber)
        {
            //iOS Code, we dont need any implementation for android.
        }

        public string GetFirebaseToken()
        {
            // Android has no token here, so callers get an empty string.
            return String.Empty;
        }

        public void QuitApp()
        {
            try
            {
                // Finishes the app only when Forms.Context is MainActivity; any other context, or
                // an exception, leaves it running.
                if (Xamarin.Forms.Forms.Context != null)
                {
                    JuryApp.Droid.MainActivity activiyContext = Xamarin.Forms.Forms.Context as JuryApp.Droid.MainActivity;
                    if (activiyContext != null)
                        activiyContext.Finish();
                }
            }
            catch (Exception ex)
            {

            }
            
        }

        public string GetDeviceID()
        {
            // The same fixed string is returned on every device.
            return "csijsdhsdsdhsjd";
        }

        public System.Uri OpenMap(string lat, string lon)
        {
            // Callers always get null on Android.
            return null;
        }
    }
}
