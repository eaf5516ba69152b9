using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Answers questions about the domains and forest of a directory server over LDAP: the forest's domains are the
    /// cross-reference entries (with a NetBIOS name) of the partitions container of its configuration naming context,
    /// and the forest is named after its root domain, as the root DSE names them.
    /// </summary>
    public sealed class ActiveDirectoryTopologyProvider : IActiveDirectoryTopologyProvider
    {
        private const string DomainCrossReferenceFilter = "(&(objectClass=crossRef)(nETBIOSName=*))";
        private const string NetBiosNameAttributeName = "nETBIOSName";
        private const string DnsRootAttributeName = "dnsRoot";
        private const string NamingContextAttributeName = "nCName";
        private const string ConfigurationNamingContextAttributeName = "configurationNamingContext";
        private const string RootDomainNamingContextAttributeName = "rootDomainNamingContext";

        private readonly LdapConnectionFactory ldapConnectionFactory;
        private readonly string serverName;
        private readonly int serverPort;
        private readonly TimeSpan timeout;
        private readonly LocatorFlags locatorFlags;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryTopologyProvider"/> class that asks the given server.
        /// </summary>
        /// <param name="ldapConnectionFactory">Creates the LDAP connections.</param>
        /// <param name="serverName">The server, domain or forest name, or null for a server of the domain of this machine.</param>
        /// <param name="serverPort">The LDAP port.</param>
        /// <param name="timeout">The time a request may take.</param>
        /// <param name="locatorFlags">The kind of server the locator must find.</param>
        public ActiveDirectoryTopologyProvider(LdapConnectionFactory ldapConnectionFactory, string serverName, int serverPort, TimeSpan timeout, LocatorFlags locatorFlags)
        {
            AssertionHelper.NotNull(ldapConnectionFactory, nameof(ldapConnectionFactory));

            this.ldapConnectionFactory = ldapConnectionFactory;
            this.serverName = serverName;
            this.serverPort = serverPort;
            this.timeout = timeout;
            this.locatorFlags = locatorFlags;
        }

        /// <inheritdoc />
        public string GetDomainNetBiosName(string domainName)
        {
            AssertionHelper.NotNull(domainName, nameof(domainName));

            if (domainName.Length == 0)
            {
                throw new ActiveDirectoryException("Cannot resolve an empty domain name.", ActiveDirectoryFailureReason.InvalidInput);
            }

            string description = string.Format("the NetBIOS name of domain '{0}'", domainName);

            return Discover(description, () =>
            {
                ActiveDirectorySearchEntry domain = FindDomains(out string _).FirstOrDefault(crossReference =>
                    string.Equals(GetValue(crossReference, NetBiosNameAttributeName), domainName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(GetValue(crossReference, DnsRootAttributeName), domainName, StringComparison.OrdinalIgnoreCase));

                if (domain == null)
                {
                    throw new ActiveDirectoryException(string.Format("Could not discover {0} as the forest has no such domain.", description), ActiveDirectoryFailureReason.DomainWithSpecifiedNameOrNeitherTargetDomainControllerNorGlobalCatalogDiscovered);
                }

                return GetValue(domain, NetBiosNameAttributeName);
            });
        }

        /// <inheritdoc />
        public bool IsUpnDomainMemberOfLocalForest(string upnDomainName)
        {
            AssertionHelper.NotNull(upnDomainName, nameof(upnDomainName));

            if (upnDomainName.Length == 0)
            {
                throw new ActiveDirectoryException("Cannot look up an empty UPN domain name.", ActiveDirectoryFailureReason.InvalidInput);
            }

            return Discover(string.Format("whether UPN domain '{0}' belongs to the local forest", upnDomainName), () =>
            {
                IReadOnlyList<ActiveDirectorySearchEntry> domains = FindDomains(out string forestName);

                // A UPN suffix is the DNS name of a domain of the forest or that of the forest.
                return domains.Any(domain => string.Equals(GetValue(domain, DnsRootAttributeName), upnDomainName, StringComparison.OrdinalIgnoreCase))
                    || string.Equals(forestName, upnDomainName, StringComparison.OrdinalIgnoreCase);
            });
        }

        public override string ToString()
        {
            return string.Format("[Active Directory Topology Provider: Server='{0}', Port='{1}']", this.serverName, this.serverPort);
        }

        private static string GetValue(ActiveDirectorySearchEntry entry, string propertyName)
        {
            return entry.Properties.TryGetValue(propertyName, out ActiveDirectorySearchProperty property) ? property.ValuesAsStrings.FirstOrDefault() : null;
        }

        /// <summary>
        /// Reads the cross-references of the forest's domains and the DNS name of the forest.
        /// </summary>
        private IReadOnlyList<ActiveDirectorySearchEntry> FindDomains(out string forestName)
        {
            ActiveDirectorySearchEntry rootDse = this.ldapConnectionFactory.ReadRootDse(this.serverName, this.serverPort, this.locatorFlags, this.timeout, null, ConfigurationNamingContextAttributeName, RootDomainNamingContextAttributeName);
            string configurationNamingContext = GetValue(rootDse, ConfigurationNamingContextAttributeName);
            string rootDomainNamingContext = GetValue(rootDse, RootDomainNamingContextAttributeName);

            if (configurationNamingContext == null || rootDomainNamingContext == null)
            {
                throw new ActiveDirectoryException(string.Format("Could not discover the forest of '{0}' as its root DSE names no configuration or root domain naming context.", this), ActiveDirectoryFailureReason.SiteWithSpecifiedIndexOrLocalMachineNotMemberOfDomainOrModerationEnabledAndSiteCouldNotBeDiscovered);
            }

            using (DirectoryEntry partitions = this.ldapConnectionFactory.CreateLdapConnection(this.serverName, this.serverPort, this.locatorFlags, "CN=Partitions," + configurationNamingContext))
            {
                List<ActiveDirectorySearchEntry> domains = this.ldapConnectionFactory.Search(partitions, DomainCrossReferenceFilter, System.DirectoryServices.SearchScope.OneLevel,
                    new[] { NetBiosNameAttributeName, DnsRootAttributeName, NamingContextAttributeName }, null, this.timeout);

                forestName = domains.Where(domain => string.Equals(GetValue(domain, NamingContextAttributeName), rootDomainNamingContext, StringComparison.OrdinalIgnoreCase))
                    .Select(domain => GetValue(domain, DnsRootAttributeName)).FirstOrDefault();

                return domains;
            }
        }

        private T Discover<T>(string description, Func<T> discovery)
        {
            Logger.Verbose("Discovering {0} through '{1}'.", description, this);

            try
            {
                return discovery();
            }
            catch (Exception exception) when (exception is UnauthorizedAccessException || LdapExceptionTranslator.IsTranslatable(exception))
            {
                throw new ActiveDirectoryException(string.Format("Could not discover {0}.", description), exception, ActiveDirectoryFailureReason.ServerCommunicationError);
            }
        }
    }
}
