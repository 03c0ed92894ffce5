using System.Globalization;

namespace JuryApp.Core.Interfaces
{
    /// <summary>
    /// Defines methods for getting/setting the language of a Xamarin.Forms application
    /// </summary>
    public interface ILocale
    {
        /// <summary>
        /// Gets the system's preferred language.
        /// </summary>
        /// <returns>System's preferred language.</returns>
        CultureInfo GetCurrent();

        /// <summary>
        /// Sets the application's language.
        /// </summary>
        void SetLocale();

        /// <summary>
        /// Closes the app; shown here despite the locale-focused summary.
        /// </summary>
        void CloseAndroidApplication();
    }
}
