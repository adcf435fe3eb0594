// Stand-in for DevExpress.Mvvm.Native (extension helpers of the DevExpress MVVM library, not served
// here): DoIfNotNull and ForEach.
using System;
using System.Collections.Generic;

namespace DevExpress.Mvvm.Native
{
    public static class MayBe
    {
        /// <summary>Runs the action on the value unless it is null.</summary>
        public static void DoIfNotNull<T>(this T value, Action<T> action) where T : class
        {
            if (value != null)
            {
                action(value);
            }
        }
    }

    public static class EnumerableExtensions
    {
        /// <summary>Runs the action on every item.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
