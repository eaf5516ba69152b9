using System.DirectoryServices.Protocols;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Limits how many entries one Active Directory search returns at a time.
    /// </summary>
    public interface IActiveDirectorySearchLimitCriteria
    {
        /// <summary>
        /// Applies the limit to the given LDAP search request.
        /// </summary>
        /// <param name="searchRequest">The request to limit.</param>
        /// <param name="pagingCookie">The paging cookie of the previous page, or null for the first page.</param>
        void ApplyTo(SearchRequest searchRequest, byte[] pagingCookie);
    }
}
