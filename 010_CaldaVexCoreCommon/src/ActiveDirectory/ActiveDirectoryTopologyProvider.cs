using System;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.ActiveDirectory
{
    /// <summary>
    /// Answers questions about the domains and forest of this machine through the directory locator
    /// (System.DirectoryServices).
    /// </summary>
    public sealed class ActiveDirectoryTopologyProvider : IActiveDirectoryTopologyProvider
    {
        /// <inheritdoc />
        public string GetDomainDnsName(string domainName)
        {
            AssertionHelper.NotNull(domainName, nameof(domainName));

            if (domainName.Length == 0)
            {
                throw new ActiveDirectoryException("Cannot resolve an empty domain name.", ActiveDirectoryFailureReason.InvalidInput);
            }

            return Discover(string.Format("the DNS name of domain '{0}'", domainName), () =>
            {
                using (Domain domain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, domainName)))
                {
                    return domain.Name;
                }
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
                using (Forest forest = Forest.GetCurrentForest())
                {
                    // A UPN suffix is the DNS name of a domain of the forest or one of the forest's extra UPN suffixes.
                    return forest.Domains.Cast<Domain>().Any(domain => string.Equals(domain.Name, upnDomainName, StringComparison.OrdinalIgnoreCase))
                        || string.Equals(forest.Name, upnDomainName, StringComparison.OrdinalIgnoreCase);
                }
            });
        }

        public override string ToString()
        {
            return "[Active Directory Topology Provider]";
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
                throw new ActiveDirectoryException(string.Format("Could not discover {0} as no domain controller or global catalog was found.", description), exception, ActiveDirectoryFailureReason.DomainWithSpecifiedNameOrNeitherTargetDomainControllerNorGlobalCatalogDiscovered);
            }
            catch (ActiveDirectoryOperationException exception)
            {
                throw new ActiveDirectoryException(string.Format("Could not discover {0} as the machine's site or domain could not be found.", description), exception, ActiveDirectoryFailureReason.SiteWithSpecifiedIndexOrLocalMachineNotMemberOfDomainOrModerationEnabledAndSiteCouldNotBeDiscovered);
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
