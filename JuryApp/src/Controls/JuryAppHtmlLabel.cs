/*
 * A Label subclass that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace JuryApp.Controls
{
    public class JuryAppHtmlLabel : Label
    {
        public JuryAppHtmlLabel()
        {
        }
    }
}
