using System;
using System.DirectoryServices.Protocols;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Creates Active Directory searchers that keep an LDAP connection to one server.
    /// </summary>
    public interface ILdapConnectionActiveDirectorySearcherFactory
    {
        /// <summary>
        /// Creates a searcher; it connects when <see cref="ILdapConnectionActiveDirectorySearcher.InitializeAsync"/> is called.
        /// </summary>
        /// <param name="serverName">The host name of the server, or a domain or forest name that the locator resolves.</param>
        /// <param name="serverPort">The LDAP port.</param>
        /// <param name="timeout">The time a request may take.</param>
        /// <param name="locatorFlags">The kind of server the locator must find.</param>
        /// <param name="namingContext">The distinguished name searches start from; empty searches a global catalog from its root.</param>
        /// <returns>The searcher; the caller disposes it.</returns>
        ILdapConnectionActiveDirectorySearcher CreateActiveDirectorySearcher(string serverName, int serverPort, TimeSpan timeout, LocatorFlags locatorFlags, string namingContext);
    }
}
