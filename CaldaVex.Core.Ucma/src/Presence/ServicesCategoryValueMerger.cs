using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Defines a services category value merger which merges by taking the last occurring client endpoint.
    /// </summary>
    internal sealed class ServicesCategoryValueMerger : ICategoryValueMerger<ServicesCategoryValue>
    {
        /// <summary>
        /// Merges the specified category values into a collection containing at most one category value.
        /// </summary>
        /// <param name="categoryValues">The category values which are to be merged</param>
        /// <returns>An collection of category values where merges are performed, but at least one entry is returned when not empty</returns>
        public IEnumerable<ServicesCategoryValue> Merge(IEnumerable<ServicesCategoryValue> categoryValues)
        {
            // A null argument fails the assertion; an empty sequence returns an empty result.
            AssertionHelper.NotNull(categoryValues, "categoryValues");

            // Without this check, LastOrDefault would return null on an empty sequence and produce
            // a one-element collection containing null.
            if (!categoryValues.Any())
            {
                return Enumerable.Empty<ServicesCategoryValue>();
            }

            // The last value wins, so the order of categoryValues decides which endpoint is kept.
            // Three inputs give one output, the third.
            return categoryValues.LastOrDefault().ToEnumerable();
        }
    }
}
