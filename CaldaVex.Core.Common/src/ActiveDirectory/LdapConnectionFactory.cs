using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Creates LDAP connections to a directory server (System.DirectoryServices entries, which connect and bind when
    /// first used) that bind with the given credentials or else with those of the current process (Negotiate), and
    /// protect their traffic: with SSL on the LDAPS ports, by signing and sealing on all others.
    /// </summary>
    public sealed class LdapConnectionFactory
    {
        /// <summary>
        /// No locator flags: any server. Mono's LocatorFlags is an Int32 enum, the reference assemblies' an Int64 one, so
        /// a constant of it is invalid code under Mono; a boxed value is not.
        /// </summary>
        public static readonly LocatorFlags NoLocatorFlags = (LocatorFlags)Enum.ToObject(typeof(LocatorFlags), 0);

        /// <summary>
        /// The ports of LDAP over SSL and of the global catalog over SSL.
        /// </summary>
        private static readonly int[] SslPorts = { 636, 3269 };

        /// <summary>
        /// The attribute that names each entry found; every search loads it.
        /// </summary>
        private const string DistinguishedNameAttributeName = "distinguishedName";

        /// <summary>
        /// Mono's System.DirectoryServices reads the root DSE at the server's empty name, ADSI at the name RootDSE.
        /// </summary>
        private static readonly string RootDseName = Type.GetType("Mono.Runtime") != null ? string.Empty : "RootDSE";

        /// <summary>
        /// Creates an LDAP connection to an entry of the server that is not yet bound.
        /// </summary>
        /// <param name="serverName">The host name of the server, a domain or forest name that the locator resolves to a server, or null for a server of the domain of this machine.</param>
        /// <param name="serverPort">The LDAP port of the server; ignored when no server is named.</param>
        /// <param name="locatorFlags">The kind of server the locator must find (e.g. a global catalog); it is logged, the port chooses a global catalog.</param>
        /// <param name="distinguishedName">The distinguished name of the entry; empty for the root of a global catalog.</param>
        /// <param name="credential">The credentials to bind with, or null for those of the current process.</param>
        /// <returns>The connection; the caller disposes it.</returns>
        [NotNull]
        public DirectoryEntry CreateLdapConnection(string serverName, int serverPort, LocatorFlags locatorFlags, [NotNull] string distinguishedName, NetworkCredential credential = null)
        {
            AssertionHelper.NotNull(distinguishedName, nameof(distinguishedName));

            if (serverName != null)
            {
                AssertionHelper.NotNullOrEmpty(serverName, nameof(serverName));
                NetworkAssertionHelper.ValidPort(serverPort, nameof(serverPort));
            }

            Logger.Verbose("Creating LDAP connection to entry '{0}' of server '{1}' on port '{2}' with locator flags '{3}'.", distinguishedName, serverName, serverPort, locatorFlags);

            AuthenticationTypes authenticationTypes = AuthenticationTypes.Secure
                | (Array.IndexOf(SslPorts, serverPort) >= 0 ? AuthenticationTypes.SecureSocketsLayer : AuthenticationTypes.Signing | AuthenticationTypes.Sealing);
            string path = serverName == null ? "LDAP://" + distinguishedName : string.Format("LDAP://{0}:{1}/{2}", serverName, serverPort, distinguishedName);

            if (credential == null)
            {
                return new DirectoryEntry(path, null, null, authenticationTypes);
            }

            string userName = string.IsNullOrEmpty(credential.Domain) ? credential.UserName : credential.Domain + "\\" + credential.UserName;

            return new DirectoryEntry(path, userName, credential.Password, authenticationTypes);
        }

        /// <summary>
        /// Reads attributes of the root DSE of a server, binding with the given credentials first.
        /// </summary>
        /// <param name="serverName">The host name of the server, a domain or forest name that the locator resolves to a server, or null for a server of the domain of this machine.</param>
        /// <param name="serverPort">The LDAP port of the server.</param>
        /// <param name="locatorFlags">The kind of server the locator must find.</param>
        /// <param name="timeout">The time the read may take.</param>
        /// <param name="credential">The credentials to bind with, or null for those of the current process.</param>
        /// <param name="propertyNames">The names of the attributes to read.</param>
        /// <returns>The root DSE with the attributes it has of those asked for.</returns>
        [NotNull]
        public ActiveDirectorySearchEntry ReadRootDse(string serverName, int serverPort, LocatorFlags locatorFlags, TimeSpan timeout, NetworkCredential credential, params string[] propertyNames)
        {
            using (DirectoryEntry rootDse = CreateLdapConnection(serverName, serverPort, locatorFlags, RootDseName, credential))
            {
                return Search(rootDse, "(objectClass=*)", System.DirectoryServices.SearchScope.Base, propertyNames, null, timeout).FirstOrDefault()
                    ?? new ActiveDirectorySearchEntry(string.Empty, Enumerable.Empty<ActiveDirectorySearchProperty>());
            }
        }

        /// <summary>
        /// Searches below an entry, binding its connection first if it is not bound yet.
        /// </summary>
        /// <param name="searchRoot">The connection to the entry the search starts from.</param>
        /// <param name="searchFilter">The LDAP search filter.</param>
        /// <param name="searchScope">The scope of the search.</param>
        /// <param name="propertyNames">The names of the attributes to return.</param>
        /// <param name="limitCriteria">The limit of the search, or null for none.</param>
        /// <param name="timeout">The time the search may take.</param>
        /// <returns>The entries found.</returns>
        [NotNull]
        public List<ActiveDirectorySearchEntry> Search([NotNull] DirectoryEntry searchRoot, [NotNull] string searchFilter, System.DirectoryServices.SearchScope searchScope, [NotNull] IReadOnlyList<string> propertyNames, IActiveDirectorySearchLimitCriteria limitCriteria, TimeSpan timeout)
        {
            AssertionHelper.NotNull(searchRoot, nameof(searchRoot));
            AssertionHelper.NotNullOrEmpty(searchFilter, nameof(searchFilter));
            AssertionHelper.NotNull(propertyNames, nameof(propertyNames));

            string[] attributes = propertyNames.Concat(new[] { DistinguishedNameAttributeName }).ToArray();

            using (DirectorySearcher searcher = new DirectorySearcher(searchRoot, searchFilter, attributes, searchScope) { ClientTimeout = timeout })
            {
                limitCriteria?.ApplyTo(searcher);

                using (SearchResultCollection results = searcher.FindAll())
                {
                    return results.Cast<SearchResult>().Select(result => CreateSearchEntry(result, propertyNames)).ToList();
                }
            }
        }

        public override string ToString()
        {
            return "[LDAP Connection Factory]";
        }

        /// <summary>
        /// Makes the entry of a search result with the attributes asked for, named as they were asked for; a value that
        /// the API returns typed is kept as the string LDAP sends.
        /// </summary>
        private static ActiveDirectorySearchEntry CreateSearchEntry(SearchResult result, IReadOnlyList<string> propertyNames)
        {
            List<ActiveDirectorySearchProperty> properties = new List<ActiveDirectorySearchProperty>();

            foreach (string propertyName in propertyNames.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (!result.Properties.Contains(propertyName))
                {
                    continue;
                }

                List<byte[]> rawValues = result.Properties[propertyName].Cast<object>().Select(value =>
                    value is byte[] bytes ? bytes
                    : Encoding.UTF8.GetBytes(value is bool flag ? (flag ? "TRUE" : "FALSE") : Convert.ToString(value, CultureInfo.InvariantCulture))).ToList();

                properties.Add(new ActiveDirectorySearchProperty(propertyName, rawValues, rawValues.Select(value => Encoding.UTF8.GetString(value)).ToList()));
            }

            string distinguishedName = result.Properties.Contains(DistinguishedNameAttributeName) ? result.Properties[DistinguishedNameAttributeName][0].ToString() : result.Path;

            return new ActiveDirectorySearchEntry(distinguishedName, properties);
        }
    }
}
