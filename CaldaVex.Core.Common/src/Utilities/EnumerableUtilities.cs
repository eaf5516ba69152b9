using System.Collections.Generic;
using JetBrains.Annotations;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Helpers that make enumerables from single items and arrays.
    /// </summary>
    public static class EnumerableUtilities
    {
        /// <summary>
        /// Creates an enumerable that holds the given items, in order.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns>An enumerable of the items; empty when <paramref name="items"/> is null.</returns>
        [NotNull]
        public static IEnumerable<T> CreateEnumerable<T>(this T[] items)
        {
            return items ?? new T[0];
        }

        /// <summary>
        /// Creates an empty enumerable.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <returns>An empty enumerable.</returns>
        [NotNull]
        public static IEnumerable<T> CreateEnumerable<T>()
        {
            return new T[0];
        }

        /// <summary>
        /// Creates an enumerable that holds the given items, in order.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="first">The first item.</param>
        /// <param name="others">The items after the first.</param>
        /// <returns>An enumerable of the items.</returns>
        [NotNull]
        public static IEnumerable<T> CreateEnumerable<T>(T first, params T[] others)
        {
            var items = new T[others.Length + 1];
            items[0] = first;
            others.CopyTo(items, 1);
            return items;
        }

        /// <summary>
        /// Creates an enumerable that holds a single item.
        /// </summary>
        /// <typeparam name="T">The type of the item.</typeparam>
        /// <param name="item">The item.</param>
        /// <returns>An enumerable that holds only <paramref name="item"/>.</returns>
        [NotNull]
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            return new[] { item };
        }
    }
}
