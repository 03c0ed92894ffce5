// Stand-in for Rg.Plugins.Popup's PopupNavigation: keeps the stack of shown popups, makes each
// pushed popup part of the app and raises its appearing and disappearing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Events
{
    public class PopupNavigationEventArgs : EventArgs
    {
        public PopupNavigationEventArgs(PopupPage page)
        {
            Page = page;
        }

        public PopupPage Page { get; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Events;

    public class PopupNavigation
    {
        readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>
        /// Raised before a popup is shown; the platform hooks in here.
        /// </summary>
        public event EventHandler<PopupNavigationEventArgs> Pushing;

        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        /// <summary>
        /// The animate flag is ignored and the returned task is already complete; unlike the
        /// library, there are no Pushed, Popping or Popped events here.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            Pushing?.Invoke(this, new PopupNavigationEventArgs(page));
            _popupStack.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (!_popupStack.Any())
                throw new IndexOutOfRangeException("No Page in PopupStack");
            Remove(_popupStack.Last());
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            if (!_popupStack.Any())
                throw new IndexOutOfRangeException("No Page in PopupStack");
            foreach (var page in _popupStack.AsEnumerable().Reverse().ToList())
                Remove(page);
            return Task.CompletedTask;
        }

        void Remove(PopupPage page)
        {
            page.SendDisappearing();
            _popupStack.Remove(page);
            page.Parent = null;
        }
    }
}
