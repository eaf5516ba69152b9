using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// An Active Directory searcher that keeps an LDAP connection to one server.
    /// </summary>
    public interface ILdapConnectionActiveDirectorySearcher : IActiveDirectorySearcher, IDisposable
    {
        /// <summary>
        /// Connects and binds to the server.
        /// </summary>
        /// <returns>A task that completes once the connection is bound.</returns>
        /// <exception cref="ActiveDirectoryException">Thrown when the server cannot be reached or refuses the bind.</exception>
        Task InitializeAsync();
    }
}
