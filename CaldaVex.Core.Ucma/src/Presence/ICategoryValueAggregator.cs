/*
 * Contract that reads wrapped presence categories and turns them into a sequence of typed category
 * values.
 */
using System.Collections.Generic;

using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// The out modifier lets an aggregator of a derived value type stand in for one of a base value
    /// type.
    /// </summary>
    internal interface ICategoryValueAggregator<out TCategoryValue>
        where TCategoryValue : IPresenceCategoryValue
    {
        IEnumerable<TCategoryValue> Read(IEnumerable<IWrappedPresenceCategoryWithMetadata> precenceCategories);
    }
}
