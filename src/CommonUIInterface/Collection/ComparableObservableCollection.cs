/*
 * ObservableCollection with value equality. Two instances are equal when their counts match and
 * each element, position by position, is Equals to the other's. The hash is the sum of the element
 * hashes, so equal collections hash alike.
 */
using System;
using System.Collections.ObjectModel;

namespace CommonUIInterface.Collection
{
    public class ComparableObservableCollection<T> : ObservableCollection<T>
    {
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Only another ComparableObservableCollection<T> or a subclass can compare equal, and
            // a plain ObservableCollection with the same items cannot.
            if (!(obj is ComparableObservableCollection<T> collection))
            {
                return false;
            }
            if (collection.Count != Count)
            {
                return false;
            }

            for (int i = 0; i < Count; i++)
            {
                if (!this[i].Equals((collection)[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int retVal = 0;

            for (int i = 0; i < Count; i++)
            {
                // The sum ignores order, so [1,2] and [2,1] hash the same; this is allowed because
                // unequal objects may share a hash.
                retVal += this[i].GetHashCode();
            }

            return retVal;
        }

        public void FireChangedEvent()
        {
        }
    }
}
