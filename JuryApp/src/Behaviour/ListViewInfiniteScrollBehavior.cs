/*
 * Watches ItemAppearing on a ListView. When the appearing item is the same object as the last
 * element of an IList ItemsSource, it runs LoadMoreCommand with a null parameter, but only if
 * CanExecute allows it.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace JuryApp.Behaviour
{
    /// <summary>
    /// Runs LoadMoreCommand when the last item of the list appears and the command can execute.
    /// </summary>
    public class ListViewInfiniteScrollBehavior : Behavior<ListView>
    {
        /// <summary>
        /// A bindable property so that XAML can bind it; with the default of null, nothing ever
        /// runs.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(ListViewInfiniteScrollBehavior), null);

        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        ListView _listView;

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            _listView = bindable;
            // The behaviour shares the list's binding context, so LoadMoreCommand binds to the page's view model.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnListViewBindingContextChanged;
            bindable.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.BindingContextChanged -= OnListViewBindingContextChanged;
            bindable.ItemAppearing -= OnItemAppearing;
            _listView = null;
            base.OnDetachingFrom(bindable);
        }

        void OnListViewBindingContextChanged(object sender, System.EventArgs e)
        {
            // Keeps the command binding pointed at the list's current context after that context
            // is replaced.
            BindingContext = _listView.BindingContext;
        }

        void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (!(_listView.ItemsSource is IList items) || items.Count == 0)
            {
                return;
            }

            // Both sides are object, so == compares references; with 20 items only the item at
            // index 19 triggers. The last row can appear again on scrolling back, so CanExecute is
            // the only guard against repeated loads.
            if (e.Item == items[items.Count - 1] && LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
            {
                LoadMoreCommand.Execute(null);
            }
        }
    }
}
