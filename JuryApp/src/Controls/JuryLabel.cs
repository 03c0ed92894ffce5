/*
 * A Label subclass that adds nothing; its constructor only calls the base constructor.
 */
using Xamarin.Forms;

namespace JuryApp.Controls
{
    public class JuryLabel : Label
    {
        public JuryLabel() : base()
        {

        }
    }
}
