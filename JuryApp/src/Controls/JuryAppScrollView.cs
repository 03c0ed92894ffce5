/*
 * Scroll view whose vertical scroll bar is hidden from construction on.
 */
using Xamarin.Forms;

namespace JuryApp.Controls
{
    public class JuryAppScrollView : ScrollView
    {
        public JuryAppScrollView() 
        {
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
        }
    }
}
