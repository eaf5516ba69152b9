using System;
using System.Collections.Concurrent;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Concurrent dictionary helpers.
    /// </summary>
    public static class ConcurrentDictionaryUtilities
    {
        /// <summary>
        /// Gets the value under a key, or adds one made by a factory. When another thread adds a value
        /// under the key first, the value made here is handed to a handler (to be disposed, say) and the
        /// stored value is returned.
        /// </summary>
        /// <typeparam name="TKey">The type of the keys.</typeparam>
        /// <typeparam name="TValue">The type of the values.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="valueFactory">Makes a value for the key.</param>
        /// <param name="discardedValueHandler">Receives a value made here that was not stored.</param>
        /// <returns>The value stored under the key.</returns>
        public static TValue GetOrAdd<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> valueFactory, Action<TValue> discardedValueHandler)
        {
            AssertionHelper.NotNull(dictionary, nameof(dictionary));
            AssertionHelper.NotNull(valueFactory, nameof(valueFactory));
            AssertionHelper.NotNull(discardedValueHandler, nameof(discardedValueHandler));

            while (true)
            {
                if (dictionary.TryGetValue(key, out TValue existingValue))
                {
                    return existingValue;
                }

                TValue createdValue = valueFactory(key);
                if (dictionary.TryAdd(key, createdValue))
                {
                    return createdValue;
                }

                discardedValueHandler(createdValue);
            }
        }
    }
}
