using System.DirectoryServices.Protocols;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Returns the results of a search in pages of a fixed size; the response carries a search context to fetch the
    /// next page with while more results exist.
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
        public void ApplyTo(SearchRequest searchRequest, byte[] pagingCookie)
        {
            AssertionHelper.NotNull(searchRequest, nameof(searchRequest));

            PageResultRequestControl pageControl = pagingCookie == null ? new PageResultRequestControl(PageSize) : new PageResultRequestControl(pagingCookie) { PageSize = PageSize };
            searchRequest.Controls.Add(pageControl);
        }

        public override string ToString()
        {
            return string.Format("[Page Size Search Limit: Page Size='{0}']", PageSize);
        }
    }
}
