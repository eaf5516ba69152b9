using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Collections
{
    /// <summary>
    /// An equality comparer made of an equality function and a hash function.
    /// </summary>
    /// <typeparam name="T">The type of the values compared.</typeparam>
    public sealed class FunctionalEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> equals;
        private readonly Func<T, int> getHashCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionalEqualityComparer{T}"/> class.
        /// </summary>
        /// <param name="equals">Tells whether two values are equal.</param>
        /// <param name="getHashCode">Gives the hash code of a value; equal values must give equal hash codes.</param>
        public FunctionalEqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
        {
            AssertionHelper.NotNull(equals, nameof(equals));
            AssertionHelper.NotNull(getHashCode, nameof(getHashCode));

            this.equals = equals;
            this.getHashCode = getHashCode;
        }

        /// <inheritdoc/>
        public bool Equals(T x, T y)
        {
            return equals(x, y);
        }

        /// <inheritdoc/>
        public int GetHashCode(T obj)
        {
            return getHashCode(obj);
        }
    }
}
