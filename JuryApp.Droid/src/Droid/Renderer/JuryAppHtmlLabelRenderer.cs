/*
 * Shows a JuryAppHtmlLabel's Text as HTML by parsing it into styled text for the native view when
 * the renderer gets its element.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using JuryApp.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(JuryAppHtmlLabel), typeof(JuryApp.Droid.Renderer.JuryAppHtmlLabelRenderer))]

namespace JuryApp.Droid.Renderer
{
    public class JuryAppHtmlLabelRenderer : LabelRenderer
    {
        public JuryAppHtmlLabelRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            // A detached renderer (no element) or a label with no text yet has nothing to parse.
            if (Element?.Text == null)
            {
                return;
            }
            // From build code N (API 24) the overload with flags is used, and ModeCompact puts
            // single line breaks between block elements. Older versions only have the overload
            // without flags.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                Control.TextFormatted = Android.Text.Html.FromHtml(Element.Text, FromHtmlOptions.ModeCompact);
            }
            else
            {
                Control.TextFormatted = Android.Text.Html.FromHtml(Element.Text);
            }
        }
    }
}
