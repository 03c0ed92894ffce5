using System.Collections.Generic;
using Com.Appsflyer;

namespace JuryApp.Droid
{
    /// <summary>
    /// The conversion listener MainActivity hands to AppsFlyerLib.Init. The app reads no
    /// attribution data, so every callback does nothing.
    /// </summary>
    public class AppsFlyerConversionDelegate : Java.Lang.Object, IAppsFlyerConversionListener
    {
        public AppsFlyerConversionDelegate(MainActivity activity)
        {
        }

        public void OnConversionDataSuccess(IDictionary<string, Java.Lang.Object> conversionData)
        {
        }

        public void OnConversionDataFail(string errorMessage)
        {
        }

        public void OnAppOpenAttribution(IDictionary<string, string> attributionData)
        {
        }

        public void OnAttributionFailure(string errorMessage)
        {
        }
    }
}
