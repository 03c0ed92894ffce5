using JuryApp.Core.Interfaces;
using Xamarin.Forms;

namespace JuryApp.Core.Helpers
{
    /// <summary>
    /// Applies the device's language to the app through the platform's ILocale.
    /// </summary>
    public static class Localization
    {
        public static void SetLocale() => DependencyService.Get<ILocale>().SetLocale();
    }
}
