/*
 * Contract that merges a sequence of category values of one type into a new sequence.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface ICategoryValueMerger<TCategoryValue>
    {
        IEnumerable<TCategoryValue> Merge(IEnumerable<TCategoryValue> categoryValues);
    }
}
