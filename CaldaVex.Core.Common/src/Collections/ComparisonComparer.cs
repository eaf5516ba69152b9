using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Collections
{
    /// <summary>
    /// A comparer made of a comparison function.
    /// </summary>
    /// <typeparam name="T">The type of the values compared.</typeparam>
    public class ComparisonComparer<T> : IComparer<T>
    {
        private readonly Comparison<T> comparison;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComparisonComparer{T}"/> class.
        /// </summary>
        /// <param name="comparison">The comparison function.</param>
        public ComparisonComparer(Comparison<T> comparison)
        {
            AssertionHelper.NotNull(comparison, nameof(comparison));

            this.comparison = comparison;
        }

        /// <inheritdoc/>
        public int Compare(T x, T y)
        {
            return comparison(x, y);
        }
    }
}
