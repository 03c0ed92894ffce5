// Stand-in for Xamarin.Essentials.VersionTracking: the app's version is the version of the
// program that runs it (its entry assembly).
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static string CurrentVersion =>
            (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version.ToString();
    }
}
