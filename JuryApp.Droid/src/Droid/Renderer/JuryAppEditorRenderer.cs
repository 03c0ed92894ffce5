/*
 * Renders JuryAppEditor with a transparent background, placeholder text and colours, and small
 * padding. It makes the text area scroll on its own, using DroidTouchListener so a scrolling
 * parent does not take its touches.
 */
using Android.Content;
using Android.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using JuryApp.Controls;
using JuryApp.Droid.DataHelper;

[assembly: ExportRenderer(typeof(JuryAppEditor), typeof(JuryApp.Droid.Renderer.JuryAppEditorRenderer))]

namespace JuryApp.Droid.Renderer
{
	public class JuryAppEditorRenderer : EditorRenderer
	{
		public JuryAppEditorRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged (ElementChangedEventArgs<Editor> e)
		{
			base.OnElementChanged(e);
		    if (Control != null && Element != null)
		    {
		        var view = (JuryAppEditor)Element;

		        // Remove Android Padding and Border
		        Control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
		        Control.Hint = view.Placeholder;

		        // Falls back to the text colour when no placeholder colour is set.
		        Control.SetHintTextColor((!view.PlaceholderColor.Equals(Color.Default) ? view.PlaceholderColor : Element.TextColor).ToAndroid());

		        Control.SetTextColor(Element.TextColor.ToAndroid());
		        // Five pixels on each side.
		        Control.SetPadding(5, 5, 5, 5);

		    }

            // Runs only when there was no previous element, so the listener and scroll setup are
            // applied once per renderer.
            if (e.OldElement == null)
            {
                Control.OverScrollMode = OverScrollMode.Always;
                Control.ScrollBarStyle = ScrollbarStyles.InsideInset;
                // Lets a drag scroll the editor's text instead of the page around it.
                Control.SetOnTouchListener(new DroidTouchListener());

                Control.VerticalScrollBarEnabled = true;
                Control.MovementMethod = global::Android.Text.Method.ScrollingMovementMethod.Instance;
                Control.ScrollBarStyle = ScrollbarStyles.InsideInset;

                // An empty attribute set is enough for InitializeScrollbars; the typed array must
                // be recycled after use.
                var attribs = Control.Context.Theme.ObtainStyledAttributes(new int[0]);
                InitializeScrollbars(attribs);
                attribs.Recycle();
            }
        }
	}
}
