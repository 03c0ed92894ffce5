// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage shown above the app by PopupNavigation,
// with the settings its XAML gives it.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool HasSystemPadding { get; set; } = true;

        public bool HasKeyboardOffset { get; set; } = true;

        public bool BackgroundInputTransparent { get; set; }

        public IPopupAnimation Animation { get; set; }
    }
}
