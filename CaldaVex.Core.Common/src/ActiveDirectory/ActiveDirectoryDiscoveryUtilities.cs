using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Discovers forests and domains through the directory locator of the machine (System.DirectoryServices) and
    /// reads naming contexts from a server's root DSE over LDAP.
    /// </summary>
    public sealed class ActiveDirectoryDiscoveryUtilities : IActiveDirectoryDiscoveryUtilities
    {
        private const string DefaultNamingContextAttributeName = "defaultNamingContext";

        private static readonly TimeSpan RootDseTimeout = TimeSpan.FromSeconds(30);

        /// <inheritdoc />
        public async Task<string> GetDefaultNamingContextAsync(string serverName, int serverPort)
        {
            AssertionHelper.NotNullOrEmpty(serverName, nameof(serverName));
            NetworkAssertionHelper.ValidPort(serverPort, nameof(serverPort));

            Logger.Verbose("Reading the default naming context of server '{0}' on port '{1}' from its root DSE.", serverName, serverPort);

            try
            {
                return await Task.Run(() =>
                {
                    // Mono's LocatorFlags is an Int32 enum, the reference assemblies' an Int64 one: a boxed value fits both.
                    ActiveDirectorySearchEntry rootDse = new LdapConnectionFactory().ReadRootDse(serverName, serverPort, LdapConnectionFactory.NoLocatorFlags, RootDseTimeout, null, DefaultNamingContextAttributeName);

                    return rootDse.Properties.TryGetValue(DefaultNamingContextAttributeName, out ActiveDirectorySearchProperty property) ? property.ValuesAsStrings.FirstOrDefault() : null;
                }).ConfigureAwait(false);
            }
            catch (Exception exception) when (LdapExceptionTranslator.IsTranslatable(exception))
            {
                throw LdapExceptionTranslator.Translate(string.Format("Could not read the default naming context of server '{0}' on port '{1}'.", serverName, serverPort), exception);
            }
        }

        /// <inheritdoc />
        public string GetCurrentForest()
        {
            return Discover("the current forest", () =>
            {
                using (Forest forest = Forest.GetCurrentForest())
                {
                    return forest.Name;
                }
            });
        }

        /// <inheritdoc />
        public string GetCurrentDomain()
        {
            return Discover("the current domain", () =>
            {
                using (Domain domain = Domain.GetCurrentDomain())
                {
                    return domain.Name;
                }
            });
        }

        /// <inheritdoc />
        public IEnumerable<string> GetTrustedDomains()
        {
            return Discover("the domains trusted by the current domain", () =>
            {
                using (Domain domain = Domain.GetCurrentDomain())
                {
                    return domain.GetAllTrustRelationships().Cast<TrustRelationshipInformation>().Select(trust => trust.TargetName).ToList();
                }
            });
        }

        /// <inheritdoc />
        public IEnumerable<string> GetTrustedForests()
        {
            return Discover("the forests trusted by the current forest", () =>
            {
                using (Forest forest = Forest.GetCurrentForest())
                {
                    return forest.GetAllTrustRelationships().Cast<TrustRelationshipInformation>().Select(trust => trust.TargetName).ToList();
                }
            });
        }

        /// <inheritdoc />
        public string GetForestName(string domainName)
        {
            AssertionHelper.NotNullOrEmpty(domainName, nameof(domainName));

            return Discover(string.Format("the forest of domain '{0}'", domainName), () =>
            {
                using (Domain domain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, domainName)))
                {
                    return domain.Forest.Name;
                }
            });
        }

        /// <inheritdoc />
        public IEnumerable<string> GetDomainsInForest(string forestName)
        {
            AssertionHelper.NotNullOrEmpty(forestName, nameof(forestName));

            return Discover(string.Format("the domains of forest '{0}'", forestName), () =>
            {
                using (Forest forest = Forest.GetForest(new DirectoryContext(DirectoryContextType.Forest, forestName)))
                {
                    return forest.Domains.Cast<Domain>().Select(domain => domain.Name).ToList();
                }
            });
        }

        public override string ToString()
        {
            return "[Active Directory Discovery Utilities]";
        }

        private static T Discover<T>(string description, Func<T> discovery)
        {
            Logger.Verbose("Discovering {0}.", description);

            try
            {
                return discovery();
            }
            catch (ActiveDirectoryObjectNotFoundException exception)
            {
                throw new ActiveDirectoryException(string.Format("Could not discover {0} as it was not found.", description), exception, ActiveDirectoryFailureReason.TopologyNotFound);
            }
            catch (ActiveDirectoryOperationException exception)
            {
                throw new ActiveDirectoryException(string.Format("Could not discover {0}.", description), exception, ActiveDirectoryFailureReason.ServerCommunicationError);
            }
            catch (ArgumentException exception)
            {
                throw new ActiveDirectoryException(string.Format("Could not discover {0} as the name is not valid.", description), exception, ActiveDirectoryFailureReason.InvalidInput);
            }
            catch (Exception exception) when (exception is System.Security.Authentication.AuthenticationException || exception is UnauthorizedAccessException || LdapExceptionTranslator.IsTranslatable(exception))
            {
                throw new ActiveDirectoryException(string.Format("Could not discover {0}.", description), exception, ActiveDirectoryFailureReason.ServerCommunicationError);
            }
        }
    }
}
