using System.Collections;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Builds a hash code from a series of items, in order. An enumerable item (other than a string)
    /// contributes the hashes of its elements in order, so that two sequences that are equal element
    /// by element give the same hash.
    /// </summary>
    public sealed class HashCodeBuilder
    {
        private const int Seed = 17;
        private const int Multiplier = 31;

        private int result = Seed;

        /// <summary>
        /// Gets the hash code of the items added so far.
        /// </summary>
        public int Result => result;

        /// <summary>
        /// Adds an item to the hash code.
        /// </summary>
        /// <param name="item">The item; may be null.</param>
        /// <returns>This builder.</returns>
        public HashCodeBuilder AddItem(object item)
        {
            unchecked
            {
                if (item != null && !(item is string) && item is IEnumerable enumerable)
                {
                    int sequenceHash = Seed;
                    foreach (object element in enumerable)
                    {
                        sequenceHash = (sequenceHash * Multiplier) + (element?.GetHashCode() ?? 0);
                    }

                    result = (result * Multiplier) + sequenceHash;
                }
                else
                {
                    result = (result * Multiplier) + (item?.GetHashCode() ?? 0);
                }
            }

            return this;
        }

        /// <summary>
        /// Adds items of any types to the hash code, in order.
        /// </summary>
        /// <param name="items">The items; each may be null.</param>
        /// <returns>This builder.</returns>
        public HashCodeBuilder AddItems(params object[] items)
        {
            return AddItems<object>(items);
        }

        /// <summary>
        /// Adds items to the hash code, in order.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="items">The items; each may be null.</param>
        /// <returns>This builder.</returns>
        public HashCodeBuilder AddItems<T>(params T[] items)
        {
            if (items == null)
            {
                return AddItem(null);
            }

            foreach (T item in items)
            {
                AddItem(item);
            }

            return this;
        }
    }
}
