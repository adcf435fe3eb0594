/*
 * Presents two parallel arrays as an observable collection of pairs and writes each edit back into
 * them. The number of used entries lives outside this class and is reached through the supplied
 * getter and setter delegates. Construction wraps that many entries. Adding, removing or moving
 * items, or changing either value of a pair, rewrites the arrays from the collection in order and
 * then raises ListChanged.
 */
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace CommonDAVFramework.Helper
{
    public class DoubleArrayWrapper<T1, T2> : ObservableCollection<DoubleArrayItemWrapper<T1, T2>>
    {
        #region Constructor
        private T1[] arr1;
        private T2[] arr2;

        private Action<int> _setCnt;
        private Func<int> _getCnt;

        public event EventHandler ListChanged;
        protected void OnListChanged()
        {
            if(this.ListChanged != null)
            {
                
                this.ListChanged(this, new EventArgs());
            }
        }

        public DoubleArrayWrapper(T1[] array1, T2[] array2, Action<int> _setCnt, Func<int> _getCnt)
        {
            this.arr1 = array1;
            this.arr2 = array2;
            this._setCnt = _setCnt;
            this._getCnt = _getCnt;

            // The external count must not exceed either array's length, or indexing throws.
            for (int i = 0; i < this.InternalCount; i++)
            {
                var item = new DoubleArrayItemWrapper<T1, T2>(arr1[i], arr2[i]);
                item.PropertyChanged += item_PropertyChanged;
                this.Add(item);
            }

            // Subscribed after the initial Adds, so building the list neither rewrites the arrays
            // nor changes the count.
            this.CollectionChanged += DoubleArrayWrapper_CollectionChanged;
        }

        /// <summary>
        /// Copies position by position, so growing the collection past either array's length
        /// throws. After a removal, slots past the new count keep their old values. The count is
        /// then set to the collection size; removing one of five items writes 4.
        /// </summary>
        private void DoubleArrayWrapper_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var i = 0;
            foreach (DoubleArrayItemWrapper<T1, T2> item in this)
            {
                this.arr1[i] = item.Item1;
                this.arr2[i] = item.Item2;
                i++;
            }
            this.InternalCount = this.Count;

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    // Items added later are subscribed through the weak event manager, and removed
                    // items are unsubscribed the same way.
                    PropertyChangedEventManager.AddHandler(item as INotifyPropertyChanged, this.item_PropertyChanged,string.Empty);
                }
            }
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    PropertyChangedEventManager.RemoveHandler(item as INotifyPropertyChanged, this.item_PropertyChanged,string.Empty);
                }
            }
            this.OnListChanged();
        }

        /// <summary>
        /// A change to any pair rewrites every entry, not only the changed one, and leaves the
        /// count alone.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var i = 0;
            foreach (DoubleArrayItemWrapper<T1, T2> item in this)
            {
                this.arr1[i] = item.Item1;
                this.arr2[i] = item.Item2;
                i++;
            }
            
            this.OnListChanged();
        }

        /// <summary>
        /// Reads and writes go straight to the delegates; nothing is cached here.
        /// </summary>
        private int InternalCount 
        { 
            get
            {
                return this._getCnt();
            }
            set
            {
                this._setCnt(value);
            }
        }

        #endregion Constructor
    }
}
