/*
 * Holds a filter's match criteria together with its metadata entries.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    public interface IFilterSettings
    {
        IEnumerable<IMatchCriteria> MatchCriteria { get; }

        IEnumerable<IMetadata> Metadata { get; }
    }
}
