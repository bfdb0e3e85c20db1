// Stand-in for Odin Inspector (Sirenix.Utilities): adding one dictionary's entries to another.
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds every entry of other; a key already present throws, as Dictionary.Add does.
        /// </summary>
        public static void AddRange<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> other)
        {
            foreach (KeyValuePair<TKey, TValue> pair in other)
            {
                dictionary.Add(pair.Key, pair.Value);
            }
        }
    }
}
