using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// What a paged search needs to fetch its next page: the filter, the attributes, the limit and the server's
    /// paging cookie.
    /// </summary>
    public sealed class ActiveDirectorySearchContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectorySearchContext"/> class.
        /// </summary>
        /// <param name="searchFilter">The LDAP search filter.</param>
        /// <param name="propertyNames">The names of the attributes to return.</param>
        /// <param name="limitCriteria">The limit of the search.</param>
        /// <param name="pagingCookie">The paging cookie the server returned with the previous page.</param>
        public ActiveDirectorySearchContext(string searchFilter, IEnumerable<string> propertyNames, IActiveDirectorySearchLimitCriteria limitCriteria, byte[] pagingCookie)
        {
            AssertionHelper.NotNullOrEmpty(searchFilter, nameof(searchFilter));
            AssertionHelper.NotNull(propertyNames, nameof(propertyNames));
            AssertionHelper.NotNull(limitCriteria, nameof(limitCriteria));
            AssertionHelper.NotNull(pagingCookie, nameof(pagingCookie));

            SearchFilter = searchFilter;
            PropertyNames = propertyNames.ToList();
            LimitCriteria = limitCriteria;
            PagingCookie = pagingCookie;
        }

        /// <summary>
        /// Gets the LDAP search filter.
        /// </summary>
        public string SearchFilter { get; }

        /// <summary>
        /// Gets the names of the attributes to return.
        /// </summary>
        public IReadOnlyList<string> PropertyNames { get; }

        /// <summary>
        /// Gets the limit of the search.
        /// </summary>
        public IActiveDirectorySearchLimitCriteria LimitCriteria { get; }

        /// <summary>
        /// Gets the paging cookie the server returned with the previous page.
        /// </summary>
        public byte[] PagingCookie { get; }

        public override string ToString()
        {
            return string.Format("[Active Directory Search Context: Search Filter='{0}', Limit='{1}', Cookie Length='{2}']", SearchFilter, LimitCriteria, PagingCookie.Length);
        }
    }
}
