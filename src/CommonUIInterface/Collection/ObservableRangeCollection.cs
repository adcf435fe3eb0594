/*
 * ObservableCollection that adds or removes many items with one change notification. Items go
 * straight into the inner Items list, which skips the per-item events of Add and Remove. After the
 * loop it raises a single Reset collection event and a Count property event. A null argument
 * throws ArgumentNullException before anything changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace CommonUIInterface.Collection
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection)
        {
            if (collection is null)
            {
                throw new ArgumentNullException("collection");
            }

            foreach (var i in collection)
            {
                Items.Add(i);
            }
            // Reset makes bound views reread the whole list, because no per-item Add arguments
            // were sent.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection is null)
            {
                throw new ArgumentNullException("collection");
            }

            foreach (var i in collection)
            {
                // Each entry removes only its first match, and an entry that is not in the list
                // leaves the list unchanged.
                Items.Remove(i);
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        }
    }
}
