using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Collections
{
    /// <summary>
    /// Dictionary helpers.
    /// </summary>
    public static class DictionaryUtilities
    {
        /// <summary>
        /// Makes a dictionary from a sequence, failing with a message of the caller's own on a duplicate key.
        /// </summary>
        /// <typeparam name="TSource">The type of the items.</typeparam>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="source">The items.</param>
        /// <param name="keySelector">Gives the key of an item.</param>
        /// <param name="valueSelector">Gives the value of an item.</param>
        /// <param name="duplicateKeyMessageFactory">Gives the message of the exception for a duplicate key.</param>
        /// <returns>The dictionary.</returns>
        /// <exception cref="ArgumentException">Thrown when two items have the same key.</exception>
        public static IDictionary<TKey, TValue> ToDictionarySafe<TSource, TKey, TValue>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector, Func<TKey, string> duplicateKeyMessageFactory)
        {
            AssertionHelper.NotNull(source, nameof(source));
            AssertionHelper.NotNull(keySelector, nameof(keySelector));
            AssertionHelper.NotNull(valueSelector, nameof(valueSelector));
            AssertionHelper.NotNull(duplicateKeyMessageFactory, nameof(duplicateKeyMessageFactory));

            var dictionary = new Dictionary<TKey, TValue>();
            foreach (TSource item in source)
            {
                TKey key = keySelector(item);
                if (dictionary.ContainsKey(key))
                {
                    throw new ArgumentException(duplicateKeyMessageFactory(key), nameof(source));
                }

                dictionary.Add(key, valueSelector(item));
            }

            return dictionary;
        }

        /// <summary>
        /// Compares a dictionary with a newer one by key, and the values under common keys by equality.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="current">The older dictionary.</param>
        /// <param name="updated">The newer dictionary.</param>
        /// <returns>The values added, removed and updated.</returns>
        public static DictionaryDiffResult<TValue> Diff<TKey, TValue>(this IDictionary<TKey, TValue> current, IDictionary<TKey, TValue> updated)
        {
            AssertionHelper.NotNull(current, nameof(current));
            AssertionHelper.NotNull(updated, nameof(updated));

            var added = new List<TValue>();
            var removed = new List<TValue>();
            var changed = new List<TValue>();
            foreach (KeyValuePair<TKey, TValue> entry in updated)
            {
                if (!current.TryGetValue(entry.Key, out TValue currentValue))
                {
                    added.Add(entry.Value);
                }
                else if (!EqualityComparer<TValue>.Default.Equals(currentValue, entry.Value))
                {
                    changed.Add(entry.Value);
                }
            }

            foreach (KeyValuePair<TKey, TValue> entry in current)
            {
                if (!updated.ContainsKey(entry.Key))
                {
                    removed.Add(entry.Value);
                }
            }

            return new DictionaryDiffResult<TValue>(added, removed, changed);
        }
    }
}
