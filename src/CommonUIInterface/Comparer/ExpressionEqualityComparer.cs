/*
 * Compares items by a key that the selector delegate projects from them: two items are equal when
 * object.Equals holds for their keys.
 */
using System;
using System.Collections.Generic;

namespace CommonUIInterface.Comparer
{
    public class ExpressionEqualityComparer<T> : IEqualityComparer<T>
    {
        /// <summary>
        /// The selector runs again on every Equals and GetHashCode call, and its result is not
        /// cached.
        /// </summary>
        private readonly Func<T, object> selector;

        public ExpressionEqualityComparer(Func<T, object> selector)
        {
            this.selector = selector;
        }

        public bool Equals(T x, T y)
        {
            return object.Equals(selector(x), selector(y));
        }

        public int GetHashCode(T obj)
        {
            // A null key hashes to zero, matching Equals, which accepts null keys.
            object key = selector(obj);
            return key == null ? 0 : key.GetHashCode();
        }
    }
}
