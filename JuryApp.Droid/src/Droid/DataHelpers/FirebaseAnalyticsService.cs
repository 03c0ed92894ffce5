/*
 * Sends Firebase Analytics events exactly as EventTrackerDroid does. This file gives it no
 * DependencyService registration.
 */
using JuryApp.Core.Interfaces;
using System.Collections.Generic;
using Firebase.Analytics;
using Xamarin.Forms;

namespace JuryApp.Droid.DataHelpers
{
    public class FirebaseAnalyticsService : IFirebaseAnalytics
    {
        public void SendEvent(string eventId)
        {
            // Null parameters log the event with no bundle.
            SendEvent(eventId, null);
        }

        public void SendEvent(string eventId, string paramName, string value)
        {
            SendEvent(eventId, new Dictionary<string, string>
            {
                { paramName, value }
            });
        }

        public void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            // The instance is looked up on every call from the Forms context.
            FirebaseAnalytics analytics = FirebaseAnalytics.GetInstance(Forms.Context);

            if (parameters == null)
            {
                analytics.LogEvent(eventId, null);
            }
            else
            {
                var bundle = new global::Android.OS.Bundle();
                foreach (var parameter in parameters)
                {
                    // Each parameter is stored as a string in the bundle.
                    bundle.PutString(parameter.Key, parameter.Value);
                }

                analytics.LogEvent(eventId, bundle);
            }
        }
    }
}
