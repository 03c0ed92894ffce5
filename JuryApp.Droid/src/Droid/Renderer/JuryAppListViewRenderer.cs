/*
 * Renders JuryAppListView as a native list with no visible tap highlight and no cache background.
 */
using Android.Content;
using JuryApp.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(JuryAppListView), typeof(JuryApp.Droid.Renderer.JuryAppListViewRenderer))]

namespace JuryApp.Droid.Renderer
{
	public class JuryAppListViewRenderer : ListViewRenderer
	{
		public JuryAppListViewRenderer(Context context) : base(context)
		{
			AutoPackage = false;
        }
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            // A transparent selector hides the tap highlight, and a transparent cache hint keeps a
            // solid colour from showing behind rows while they scroll.
            Control.SetSelector(Android.Resource.Color.Transparent);
            Control.CacheColorHint = Xamarin.Forms.Color.Transparent.ToAndroid();
            Control.ScrollingCacheEnabled = true;
        }
    }
}
