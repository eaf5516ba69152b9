using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Helps in creation and normalization of filter IDs.
    /// </summary>
    internal sealed class FilterIdHelper : IFilterIdHelper
    {
        /// <summary>
        /// Gets a unique filter ID designed to be used in creation of connectors' internal <see cref="AspectFilter"/>
        /// instances based on connector client's <see cref="AspectFilter"/> instances.
        /// </summary>
        public string GetUniqueFilterId()
        {
            // The "B" format gives 32 hex digits with hyphens, wrapped in braces, which makes a
            // fresh ID per call.
            return Guid.NewGuid().ToString("B");
        }

        /// <summary>
        /// Converts the case of the specified <paramref name="filterId"/> into a case convention that is normalized
        /// and therefore can be used to compare filter IDs.
        /// </summary>
        /// <param name="filterId">
        /// Filter ID to normalize.
        /// </param>
        /// <returns>
        /// The converted <paramref name="filterId"/> in a normalized form.
        /// </returns>
        public string Normalize(string filterId)
        {
            AssertionHelper.NotNull(filterId, nameof(filterId));

            // Invariant lowercasing keeps comparisons stable under any thread culture, so IDs that
            // differ only in case compare equal once both sides are normalized.
            return filterId.ToLower(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
