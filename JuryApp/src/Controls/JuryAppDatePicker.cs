using Xamarin.Forms;

namespace JuryApp.Controls
{
    /// <summary>
    /// DatePicker with the text it shows as a bindable property; the platform renderer fills Text
    /// from the chosen date.
    /// </summary>
    public class JuryAppDatePicker : DatePicker
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(JuryAppDatePicker), default(string), BindingMode.TwoWay);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
