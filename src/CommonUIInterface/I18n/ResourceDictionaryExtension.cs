/*
 * Extension methods that search a WPF ResourceDictionary together with its merged dictionaries.
 * Each method recurses depth-first through every MergedDictionaries chain.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CommonUIInterface.I18n
{
    public static class ResourceDictionaryExtension
    {
        /// <summary>
        /// Returns false for a null key. Otherwise it checks this dictionary first and then each
        /// merged dictionary recursively.
        /// </summary>
        public static bool DeepContains(this ResourceDictionary me, object key)
        {
            if (key == null)
                return false;

            return me.Contains(key)
                || me.MergedDictionaries.Any(x => x.DeepContains(key));
        }

        /// <summary>
        /// Collects values of type T from this dictionary and then from its merged dictionaries.
        /// Duplicate values are kept.
        /// </summary>
        public static IEnumerable<T> GetAll<T>(this ResourceDictionary me)
        {
            return me.Values.OfType<T>()
                .Concat(me.MergedDictionaries.SelectMany(x => x.GetAll<T>()));
        }

        public static IEnumerable<object> GetKeys(this ResourceDictionary me)
        {
            // Distinct makes a key defined at several levels appear only once.
            return me.Keys.OfType<object>()
                .Concat(me.MergedDictionaries.SelectMany(x => x.GetKeys()))
                .Distinct();
        }
    }
}
