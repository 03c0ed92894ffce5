/*
 * Extends Entry with a selectable return-key type and a NextView to move focus to. InvokeCompleted
 * raises this class's Completed event, and OnNext moves focus to NextView on the main thread and
 * then raises OnNextImeClick.
 */
using System;
using JuryApp.Core.Helpers;
using Xamarin.Forms;

namespace JuryApp.Controls
{
    public enum ReturnKeyTypes
    {

        Default,
        Done,
        Go,
        Next,
        Search,
        Send
    }

    public class JuryAppEntry : Entry
    {
        public const string ReturnKeyPropertyName = "ReturnKeyType";

        public event EventHandler Completed;

        public event EventHandler<ClickedEventArgs> OnNextImeClick;

        public bool IsLastItem { get; set; }

        public int NextFocusIndex { get; set; }

        /// <summary>
        /// Defaults to Done when no value is set.
        /// </summary>
        public static readonly BindableProperty ReturnKeyTypeProperty =
            BindableProperty.Create(nameof(ReturnKeyType), typeof(ReturnKeyTypes), typeof(JuryAppEntry),
                ReturnKeyTypes.Done);
        public ReturnKeyTypes ReturnKeyType
        {
            get => (ReturnKeyTypes)GetValue(ReturnKeyTypeProperty);
            set => SetValue(ReturnKeyTypeProperty, value);
        }

        public void InvokeCompleted()
        {
            Completed?.Invoke(this, null);
        }

        public static readonly BindableProperty NextViewProperty =
            BindableProperty.Create(nameof(NextView), typeof(View), typeof(JuryAppEntry), default(object));
        public View NextView
        {
            get => (View)GetValue(NextViewProperty);
            set => SetValue(NextViewProperty, value);
        }

        public void OnNext()
        {
            if (JuryAppUtils.IsAndroid)
            {
                // Only an exact Xamarin.Forms Button type passes this full-name check; subclasses
                // of Button do not.
                if (NextView != null && NextView.GetType().FullName == "Xamarin.Forms.Button")
                {
                    this.Unfocus();
                }
            }
            // Focus and the event are queued on the main thread, so they run after OnNext returns;
            // with no NextView, only the event fires.
            Device.BeginInvokeOnMainThread(() =>
            {
                NextView?.Focus();
                OnNextImeClick?.Invoke(this, null);
            });
        }
    }
}
