using System.DirectoryServices;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Has the server return the results of a search in pages of a fixed size; the searcher reads every page, so that
    /// the response holds all results (servers cap the results of a search that is not paged).
    /// </summary>
    public sealed class PageSizeActiveDirectorySearchLimitCriteria : IActiveDirectorySearchLimitCriteria
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PageSizeActiveDirectorySearchLimitCriteria"/> class.
        /// </summary>
        /// <param name="pageSize">The number of entries of one page.</param>
        public PageSizeActiveDirectorySearchLimitCriteria(int pageSize)
        {
            AssertionHelper.InRange(1, int.MaxValue, pageSize, nameof(pageSize));

            PageSize = pageSize;
        }

        /// <summary>
        /// Gets the number of entries of one page.
        /// </summary>
        public int PageSize { get; }

        /// <inheritdoc />
        public void ApplyTo(DirectorySearcher directorySearcher)
        {
            AssertionHelper.NotNull(directorySearcher, nameof(directorySearcher));

            directorySearcher.PageSize = PageSize;
        }

        public override string ToString()
        {
            return string.Format("[Page Size Search Limit: Page Size='{0}']", PageSize);
        }
    }
}
