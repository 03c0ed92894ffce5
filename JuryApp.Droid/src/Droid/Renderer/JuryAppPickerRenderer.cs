/*
 * Strips the native picker field down to plain text: no background, light grey hint text and no
 * padding.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

[assembly: ExportRenderer(typeof(JuryApp.Controls.JuryAppPicker), typeof(JuryApp.Droid.Renderer.JuryAppPickerRenderer))]

namespace JuryApp.Droid.Renderer
{
    public class JuryAppPickerRenderer : PickerRenderer
    {
        public JuryAppPickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);
            // The styling is skipped when either the native control or the element is missing.
            if (Control != null && Element != null)
            {
                // Replacing the field's background drawable with a plain transparent colour also
                // removes the underline that the drawable draws.
                Control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
                Control.SetHintTextColor(Xamarin.Forms.Color.LightGray.ToAndroid());
                Control.SetPadding(0, 0, 0, 0);
            }
        }
    }
}
