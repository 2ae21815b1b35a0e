/*
 * An ObservableCollection that adds, removes or reorders many items but raises only one round of
 * notifications. Each batch method edits the underlying Items list directly, which skips the
 * per-item events. It then raises Count and Item[] property changes and a single Reset collection
 * change. SortBy builds a sorted copy and hands it to AddRange with clearing, so the list is
 * rewritten in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Telmelia.BIM.Shared.Collections
{
    public sealed class ObservableCollectionRange<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null) {
                throw new ArgumentNullException("items");
            }

            AddRange(items, false);
        }

        public void AddRange(IEnumerable<T> items, bool clearBeforeAdd)
        {
            if (items == null) {
                throw new ArgumentNullException("items");
            }

            // Throws if a CollectionChanged handler tries to change the collection while that
            // event is being raised.
            CheckReentrancy();
            if (clearBeforeAdd) {
                Items.Clear();
            }

            foreach (var item in items) {
                Items.Add(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // Reset tells listeners to reread the whole list, because the batch is not described
            // item by item. It is raised even when nothing changed.
            var notification = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            OnCollectionChanged(notification);
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            if (items == null) {
                throw new ArgumentNullException("items");
            }

            CheckReentrancy();
            foreach (var item in items) {
                // Removes only the first equal occurrence for each given item. Items that are not
                // present are ignored.
                Items.Remove(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            var notification = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            OnCollectionChanged(notification);
        }

        public void SortBy<TKey>(Func<T, TKey> keySelector, ListSortDirection sortDirection)
        {
            if (keySelector == null) {
                throw new ArgumentNullException("keySelector");
            }

            IReadOnlyList<T> items;
            switch (sortDirection)
            {
                case ListSortDirection.Ascending:
                    // The sorted list is built before AddRange clears Items, because the lazy
                    // OrderBy query reads from Items. OrderBy is stable, so items with equal keys
                    // keep their relative order.
                    items = Items.OrderBy(keySelector).ToList();
                    break;
                case ListSortDirection.Descending:
                    items = Items.OrderByDescending(keySelector).ToList();
                    break;
                // An undefined direction value returns without changing the list or raising any
                // event.
                default:
                    return;
            }

            AddRange(items, true);
        }
    }
}
