using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// The entries one Active Directory search (or one page of it) returned.
    /// </summary>
    public sealed class ActiveDirectorySearchResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectorySearchResponse"/> class.
        /// </summary>
        /// <param name="results">The entries found.</param>
        /// <param name="searchContext">The context to fetch the next page with, or null when no more results exist.</param>
        public ActiveDirectorySearchResponse(IEnumerable<ActiveDirectorySearchEntry> results, ActiveDirectorySearchContext searchContext)
        {
            AssertionHelper.NotNull(results, nameof(results));

            Results = results.ToList();
            SearchContext = searchContext;
        }

        /// <summary>
        /// Gets the entries found.
        /// </summary>
        public IReadOnlyList<ActiveDirectorySearchEntry> Results { get; }

        /// <summary>
        /// Gets the context to fetch the next page with, or null when no more results exist.
        /// </summary>
        public ActiveDirectorySearchContext SearchContext { get; }

        public override string ToString()
        {
            return string.Format("[Active Directory Search Response: Results='{0}', Search Context='{1}']", Results.Count, SearchContext);
        }
    }
}
