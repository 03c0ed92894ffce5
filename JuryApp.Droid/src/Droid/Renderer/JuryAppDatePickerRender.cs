/*
 * Keeps a date picker's value at the last minute of the picked day. On each property change of a
 * JuryAppDatePicker, it builds a 23:59 time from Date and writes it back to Date. Depending on
 * which property changed, it then copies formatted text between the element's Text and the native
 * field.
 */
using Android.Content;
using JuryApp.Controls;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(JuryAppDatePicker), typeof(JuryApp.Droid.Renderer.JuryAppDatePickerRender))]

namespace JuryApp.Droid.Renderer
{
    public class JuryAppDatePickerRender : DatePickerRenderer
    {
        public JuryAppDatePickerRender(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            var element = Element as JuryAppDatePicker;
            if (element != null && Control != null)
            {
                var date = element.Date;
                var endOfDay = date.AddHours(23).AddMinutes(59);
                element.Date = endOfDay;
                // Midnight plus 23 hours and 59 minutes formats as 11:59 PM, so a picked day reads
                // as its month, day and year followed by "at 11:59 PM".
                switch (e.PropertyName)
                {
                    case "Date":
                        Control.Text = endOfDay.ToString("MMM dd yyyy") + " at " + endOfDay.ToString("hh:mm tt");
                        Control.SetTextColor(element.TextColor.ToAndroid());
                        // Date keeps midnight (DatePicker drops the time), so Text takes the 23:59 too.
                        element.Text = endOfDay.ToString("MMM dd yyyy") + " at " + endOfDay.ToString("hh:mm tt");
                        break;
                    case "IsFocused":
                        // Comparing MM/dd/yyyy strings matches on the calendar day alone. A date
                        // still on MinimumDate counts as unpicked and leaves Text empty.
                        if (element.Date.ToString("MM/dd/yyyy") == element.MinimumDate.ToString("MM/dd/yyyy"))
                        {
                            element.Text = string.Empty;
                        }
                        else
                        {
                            element.Text = Control.Text;
                            Control.SetTextColor(element.TextColor.ToAndroid());
                        }
                        break;
                    case "Text":
                        Control.Text = element.Text;
                        Control.SetTextColor(element.TextColor.ToAndroid());
                        break;
                }
            }
        }
    }
}
