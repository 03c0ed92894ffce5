/*
 * Extends the Xamarin.Forms search bar with two bindable properties, a line color and an on-cancel
 * search flag, each stored through BindableObject's GetValue and SetValue so styles and bindings
 * can set them; the class itself never reads them.
 */
using Xamarin.Forms;

namespace JuryApp.Controls
{
    public class JurySearchBar : SearchBar
    {
        /// <summary>
        /// No change callback is registered, so setting the color only stores it, and one-way
        /// binding never writes it back to the source.
        /// </summary>
        public static readonly BindableProperty SearchBarLineColorProperty = BindableProperty.Create(
            propertyName: nameof(SearchBarLineColor),
            returnType: typeof(Color),
            declaringType: typeof(JurySearchBar),
            defaultValue: default(Color),
            propertyChanged: null,
            defaultBindingMode: BindingMode.OneWay);

        public Color SearchBarLineColor
        {
            get { return (Color)GetValue(SearchBarLineColorProperty); }
            set { SetValue(SearchBarLineColorProperty, value); }
        }

        /// <summary>
        /// Defaults to false unless a style or binding sets it.
        /// </summary>
        public static readonly BindableProperty SearchOnCancelClickProperty = BindableProperty.Create(
            propertyName: nameof(SearchOnCancelClick),
            returnType: typeof(bool),
            declaringType: typeof(JurySearchBar),
            defaultValue: false,
            propertyChanged: null,
            defaultBindingMode: BindingMode.OneWay);

        public bool SearchOnCancelClick
        {
            get { return (bool)GetValue(SearchOnCancelClickProperty); }
            set { SetValue(SearchOnCancelClickProperty, value); }
        }

        public JurySearchBar():base()
        {
            
        }
    }
}
