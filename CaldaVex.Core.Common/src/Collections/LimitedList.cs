using System.Collections;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Collections
{
    /// <summary>
    /// A sorted list that holds at most a limited number of items: when an addition or a lower
    /// limit leaves it with more, it removes items at its trim starting point.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public sealed class LimitedList<T> : IReadOnlyList<T>
    {
        private readonly SortedList<T> items;
        private readonly TrimStartingPoint trimStartingPoint;
        private int limit;

        /// <summary>
        /// Initializes a new instance of the <see cref="LimitedList{T}"/> class.
        /// </summary>
        /// <param name="items">The sorted list that holds the items.</param>
        /// <param name="limit">The greatest number of items held.</param>
        /// <param name="trimStartingPoint">Where items are removed when there are too many.</param>
        public LimitedList(SortedList<T> items, int limit, TrimStartingPoint trimStartingPoint)
        {
            AssertionHelper.NotNull(items, nameof(items));
            AssertionHelper.InRange(0, int.MaxValue, limit, nameof(limit));

            this.items = items;
            this.limit = limit;
            this.trimStartingPoint = trimStartingPoint;
            Trim();
        }

        /// <summary>
        /// Gets or sets the greatest number of items held; a lower limit removes the items over it.
        /// </summary>
        public int Limit
        {
            get => limit;
            set
            {
                AssertionHelper.InRange(0, int.MaxValue, value, nameof(value));

                limit = value;
                Trim();
            }
        }

        /// <inheritdoc/>
        public int Count => items.Count;

        /// <inheritdoc/>
        public T this[int index] => items[index];

        /// <summary>
        /// Adds an item at its place in the order, then removes items over the limit (which may be the item itself).
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(T item)
        {
            items.Add(item);
            Trim();
        }

        /// <summary>
        /// Removes an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True when the item was held.</returns>
        public bool Remove(T item) => items.Remove(item);

        /// <summary>
        /// Removes every item.
        /// </summary>
        public void Clear() => items.Clear();

        /// <inheritdoc/>
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void Trim()
        {
            while (items.Count > limit)
            {
                switch (trimStartingPoint)
                {
                    case TrimStartingPoint.End:
                        items.RemoveAt(items.Count - 1);
                        break;
                    case TrimStartingPoint.MinimumValue:
                        items.RemoveAt(GetMinimumIndex());
                        break;
                    default:
                        items.RemoveAt(0);
                        break;
                }
            }
        }

        private int GetMinimumIndex()
        {
            int minimumIndex = 0;
            for (int i = 1; i < items.Count; i++)
            {
                if (items.Comparer.Compare(items[i], items[minimumIndex]) < 0)
                {
                    minimumIndex = i;
                }
            }

            return minimumIndex;
        }
    }
}
