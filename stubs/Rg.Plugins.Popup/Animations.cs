// Stand-in for Rg.Plugins.Popup's popup animations: the settings the XAML gives them (this
// platform stand-in shows popups at once, without animating).
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Right
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public interface IPopupAnimation
    {
    }

    public class MoveAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; }

        public uint DurationOut { get; set; }

        public Easing EasingIn { get; set; }

        public Easing EasingOut { get; set; }

        public bool HasBackgroundAnimation { get; set; }

        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }
    }

    public class ScaleAnimation : MoveAnimation
    {
        public double ScaleIn { get; set; }

        public double ScaleOut { get; set; }
    }
}
