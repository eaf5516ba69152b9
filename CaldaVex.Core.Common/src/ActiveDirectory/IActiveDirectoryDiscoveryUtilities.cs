using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Discovers the forests, domains and naming contexts of Active Directory.
    /// </summary>
    public interface IActiveDirectoryDiscoveryUtilities
    {
        /// <summary>
        /// Reads the default naming context from the root DSE of the given server.
        /// </summary>
        /// <param name="serverName">The server name.</param>
        /// <param name="serverPort">The LDAP port.</param>
        /// <returns>A task that completes with the default naming context, or null when the server names none.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the server cannot be read.</exception>
        Task<string> GetDefaultNamingContextAsync(string serverName, int serverPort);

        /// <summary>
        /// Gets the name of the forest of the current machine.
        /// </summary>
        /// <exception cref="ActiveDirectoryException">Thrown when the forest cannot be found.</exception>
        string GetCurrentForest();

        /// <summary>
        /// Gets the name of the domain of the current machine.
        /// </summary>
        /// <exception cref="ActiveDirectoryException">Thrown when the domain cannot be found.</exception>
        string GetCurrentDomain();

        /// <summary>
        /// Gets the names of the domains the current domain trusts.
        /// </summary>
        /// <exception cref="ActiveDirectoryException">Thrown when the trusts cannot be read.</exception>
        IEnumerable<string> GetTrustedDomains();

        /// <summary>
        /// Gets the names of the forests the current forest trusts.
        /// </summary>
        /// <exception cref="ActiveDirectoryException">Thrown when the trusts cannot be read.</exception>
        IEnumerable<string> GetTrustedForests();

        /// <summary>
        /// Gets the name of the forest of the given domain.
        /// </summary>
        /// <param name="domainName">The domain name.</param>
        /// <exception cref="ActiveDirectoryException">Thrown when the domain cannot be found.</exception>
        string GetForestName(string domainName);

        /// <summary>
        /// Gets the names of the domains of the given forest.
        /// </summary>
        /// <param name="forestName">The forest name.</param>
        /// <exception cref="ActiveDirectoryException">Thrown when the forest cannot be found.</exception>
        IEnumerable<string> GetDomainsInForest(string forestName);
    }
}
