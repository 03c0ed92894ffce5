/*
 * Adds a bindable placeholder text and placeholder color to the Xamarin.Forms Editor, and makes
 * the editor fill its parent in both directions. The two properties only store and return values
 * through the bindable-property system; nothing in this class draws them.
 */
using Xamarin.Forms;

namespace JuryApp.Controls
{
    public class JuryAppEditor : Editor
    {
        public static BindableProperty PlaceholderProperty =
                   BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(JuryAppEditor));

        /// <summary>
        /// Defaults to gray when no color is set.
        /// </summary>
        public static BindableProperty PlaceholderColorProperty =
          BindableProperty.Create(nameof(PlaceholderColor), typeof(Color),
          typeof(JuryAppEditor), Color.Gray);

        public string Placeholder
        {
            set
            {
                SetValue(PlaceholderProperty, value);
            }
            get
            {
                return (string)GetValue(PlaceholderProperty);
            }
        }

        public Color PlaceholderColor
        {
            set
            {
                SetValue(PlaceholderColorProperty, value);
            }
            get
            {
                return (Color)GetValue(PlaceholderColorProperty);
            }
        }

        public JuryAppEditor()
        {
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
        }
    }
}
