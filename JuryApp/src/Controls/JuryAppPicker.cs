/*
 * A Picker subclass with no added members or behavior.
 */
using Xamarin.Forms;

namespace JuryApp.Controls
{
    public class JuryAppPicker : Picker
    {
        public JuryAppPicker()
        {
        }
    }
}
