using System;
using System.Collections;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Collections
{
    /// <summary>
    /// A list kept sorted by a comparer. Equal items are kept in the order they were added.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public sealed class SortedList<T> : IList<T>, IReadOnlyList<T>
    {
        private readonly List<T> items = new List<T>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SortedList{T}"/> class.
        /// </summary>
        /// <param name="comparer">The comparer that orders the items.</param>
        public SortedList(IComparer<T> comparer)
        {
            AssertionHelper.NotNull(comparer, nameof(comparer));

            Comparer = comparer;
        }

        /// <summary>
        /// Gets the comparer that orders the items.
        /// </summary>
        public IComparer<T> Comparer { get; }

        /// <inheritdoc cref="ICollection{T}.Count"/>
        public int Count => items.Count;

        /// <inheritdoc/>
        public bool IsReadOnly => false;

        /// <summary>
        /// Gets the item at an index. Setting is not supported, as the list keeps its own order.
        /// </summary>
        /// <param name="index">The index.</param>
        public T this[int index]
        {
            get => items[index];
            set => throw new NotSupportedException("An item cannot be set at an index of a sorted list, as the list keeps its own order.");
        }

        /// <inheritdoc/>
        public int IndexOf(T item) => items.IndexOf(item);

        /// <summary>
        /// Not supported, as the list keeps its own order; use <see cref="Add"/>.
        /// </summary>
        public void Insert(int index, T item)
        {
            throw new NotSupportedException("An item cannot be inserted at an index of a sorted list, as the list keeps its own order.");
        }

        /// <summary>
        /// Adds an item at its place in the order, after any equal items.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(T item)
        {
            int low = 0;
            int high = items.Count;
            while (low < high)
            {
                int middle = low + ((high - low) / 2);
                if (Comparer.Compare(items[middle], item) <= 0)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }

            items.Insert(low, item);
        }

        /// <summary>
        /// Removes the item at an index.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        /// <inheritdoc/>
        public bool Remove(T item) => items.Remove(item);

        /// <inheritdoc/>
        public void Clear() => items.Clear();

        /// <inheritdoc/>
        public bool Contains(T item) => items.Contains(item);

        /// <inheritdoc/>
        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);

        /// <inheritdoc/>
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
