/*
 * Sends Firebase Analytics events and is registered as the IFirebaseAnalytics dependency. The two
 * shorter overloads forward to the dictionary overload, which copies parameters into a Bundle of
 * strings.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using JuryApp.Core.Helpers;
using JuryApp.Core.Interfaces;
using JuryApp.Core.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(JuryApp.Droid.DataHelpers.EventTrackerDroid))]

namespace JuryApp.Droid.DataHelpers
{
    public class EventTrackerDroid : IFirebaseAnalytics
    {
        public void SendEvent(string eventId)
        {
            // A null dictionary makes the event log with no bundle.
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
            // The analytics instance is fetched on each call from the Forms context.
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
                    // Every value goes in as a string under its key.
                    bundle.PutString(parameter.Key, parameter.Value);
                }

                analytics.LogEvent(eventId, bundle);
            }
        }
    }
}
