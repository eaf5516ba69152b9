using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Searches Active Directory with LDAP search filters.
    /// </summary>
    public interface IActiveDirectorySearcher
    {
        /// <summary>
        /// Searches for the entries matching the given filter, with no limit on their number.
        /// </summary>
        /// <param name="searchFilter">The LDAP search filter.</param>
        /// <param name="propertyNames">The names of the attributes to return; none returns the entries without attributes.</param>
        /// <returns>A task that completes with the entries found.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the search fails.</exception>
        Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IEnumerable<string> propertyNames);

        /// <summary>
        /// Searches for the entries matching the given filter within the given limit.
        /// </summary>
        /// <param name="searchFilter">The LDAP search filter.</param>
        /// <param name="propertyNames">The names of the attributes to return.</param>
        /// <param name="limitCriteria">The limit of the search.</param>
        /// <returns>A task that completes with the entries found and, for paged searches, the context of the next page.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the search fails.</exception>
        Task<ActiveDirectorySearchResponse> SearchAsync(string searchFilter, IEnumerable<string> propertyNames, IActiveDirectorySearchLimitCriteria limitCriteria);

        /// <summary>
        /// Fetches the next page of a paged search.
        /// </summary>
        /// <param name="searchContext">The search context of the previous page.</param>
        /// <returns>A task that completes with the entries of the next page.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the search fails.</exception>
        Task<ActiveDirectorySearchResponse> SearchAsync(ActiveDirectorySearchContext searchContext);

        /// <summary>
        /// Gets one string attribute of the single entry matching the given filter.
        /// </summary>
        /// <param name="searchFilter">The LDAP search filter.</param>
        /// <param name="propertyName">The attribute name.</param>
        /// <returns>A task that completes with the last value of the attribute, or null when the entry has none.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the search fails or no entry matches (<see cref="ActiveDirectoryFailureReason.AccountNotFound"/>).</exception>
        Task<string> GetStringPropertyAsync(string searchFilter, string propertyName);
    }
}
