/*
 * A ListView that hides its vertical scroll bar and colors its pull-to-refresh indicator with the
 * app's primary color resource.
 */
using JuryApp.Core.Helpers;
using Xamarin.Forms;

namespace JuryApp.Controls
{
    public class JuryAppListView : ListView
    {
        public bool IsAllowSelection { get; set; }
        public JuryAppListView()
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            RefreshControlColor = (Color)Application.Current.Resources[nameof(AppConstants.PrimaryColor)];
        }
    }
}
