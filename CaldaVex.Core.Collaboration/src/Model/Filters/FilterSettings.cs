/*
 * Groups a filter's match criteria with its metadata items; both sequences are checked for null
 * and kept as the same references passed in.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    public sealed class FilterSettings : IFilterSettings
    {
        public FilterSettings(IEnumerable<IMatchCriteria> matchCriteria, IEnumerable<IMetadata> metadata) 
        {
            AssertionHelper.NotNull(matchCriteria, "matchCriteria");
            AssertionHelper.NotNull(metadata, "metadata");

            MatchCriteria = matchCriteria;
            Metadata = metadata;
        }

        public IEnumerable<IMatchCriteria> MatchCriteria { get; }

        public IEnumerable<IMetadata> Metadata { get; }
    }
}
