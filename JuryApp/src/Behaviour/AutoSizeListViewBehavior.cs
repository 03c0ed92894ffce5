/*
 * Keeps a ListView's HeightRequest equal to its item count times RowHeight. The height is
 * recomputed on attach, whenever ItemsSource or RowHeight changes, and whenever an observable
 * items collection raises CollectionChanged. On each ItemsSource change the CollectionChanged
 * handler is moved from the old collection to the new one.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms;

namespace JuryApp.Behaviour
{
    /// <summary>
    /// Sizes a list with fixed row height to its items, so it takes no more room than its rows need.
    /// </summary>
    public class AutoSizeListViewBehavior : Behavior<ListView>
    {
        ListView _listView;
        INotifyCollectionChanged _observedItems;

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            _listView = bindable;
            bindable.PropertyChanged += OnListViewPropertyChanged;
            ObserveItems();
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.PropertyChanged -= OnListViewPropertyChanged;
            if (_observedItems != null)
            {
                _observedItems.CollectionChanged -= OnItemsChanged;
                _observedItems = null;
            }
            _listView = null;
            base.OnDetachingFrom(bindable);
        }

        void OnListViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ListView.ItemsSourceProperty.PropertyName || e.PropertyName == ListView.RowHeightProperty.PropertyName)
            {
                ObserveItems();
            }
        }

        void ObserveItems()
        {
            if (_observedItems != null)
            {
                _observedItems.CollectionChanged -= OnItemsChanged;
            }
            // A source that is not INotifyCollectionChanged is measured once here and not again
            // until ItemsSource or RowHeight changes, so edits to a plain list leave the height
            // stale.
            _observedItems = _listView.ItemsSource as INotifyCollectionChanged;
            if (_observedItems != null)
            {
                _observedItems.CollectionChanged += OnItemsChanged;
            }
            UpdateHeight();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateHeight();
        }

        void UpdateHeight()
        {
            // Lists with automatic row height (RowHeight is -1 by default) and sources that are
            // not an ICollection are skipped, and the height request stays as it was. For example,
            // 6 items at RowHeight 44 give 264.
            if (_listView.RowHeight > 0 && _listView.ItemsSource is ICollection items)
            {
                _listView.HeightRequest = items.Count * _listView.RowHeight;
            }
        }
    }
}
