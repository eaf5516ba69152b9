using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.ManagementTool.Infrastructure
{
    // This class is a facade for the functionality provided under the Core.Common.ActiveDirectory namespace.
    // 
    // Implements: IActiveDirectoryManager
    internal sealed class ActiveDirectoryManager : IActiveDirectoryManager
    {
        // Provides utilities for discovering Active Directory domains and trust relationships
        private readonly IActiveDirectoryDiscoveryUtilities discoveryUtilities;


        // Initializes a new instance of the ActiveDirectoryManager class
        // 
        // discoveryUtilities: Provides utilities for discovering Active Directory domains and trust relationships
        public ActiveDirectoryManager(IActiveDirectoryDiscoveryUtilities discoveryUtilities)
        {
            AssertionHelper.NotNull(discoveryUtilities, nameof(discoveryUtilities));
            this.discoveryUtilities = discoveryUtilities;
        }


        // Returns an enumerable with all known domains, an empty enumerable if the current domain is not joined to an
        // Active Directory domain
        // 
        // Returns: Enumerable with all known domains, an empty enumerable if the current domain is not joined to an
        // Active Directory domain
        public IEnumerable<string> GetKnownDomains()
        {
            // Every Safe* helper turns an ActiveDirectoryException into an empty result or null,
            // so one unreachable domain or forest drops only its own entries instead of failing
            // the whole lookup.
            IEnumerable<string> trustedDomains = SafeGetTrustedDomains();
            string currentDomain = SafeGetCurrentDomain();
            IEnumerable<string> knownForests = GetKnownForests();
            // Forests come from GetKnownForests, which queries the trusted domains a second time,
            // so a single call to this method asks the discovery utilities for trusted domains
            // twice.
            IEnumerable<string> forestDomains = knownForests.SelectMany(SafeGetForestDomains);
            // The current domain is added only when it is not null; a null would otherwise reach
            // Distinct and the caller as an entry.
            IEnumerable<string> allDomains = trustedDomains.Concat(currentDomain != null ? currentDomain.ToEnumerable() : Enumerable.Empty<string>()).Concat(forestDomains);
            // Names differing only in case count as one, and the first spelling met is kept:
            // trusted domains, then the current domain, then forest domains. ToList runs the whole
            // query once here, so later enumeration by the caller does not repeat the directory
            // calls.
            return allDomains.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }


        // Gets an enumerable with all known forests, an empty enumerable if the current domain is not joined to an
        // Active Directory domain
        // 
        // Returns: Enumerable with all known forests, an empty enumerable if the current domain is not joined to an
        // Active Directory domain
        public IEnumerable<string> GetKnownForests()
        {
            IEnumerable<string> trustedDomains = SafeGetTrustedDomains();
            // Each trusted domain yields zero or one forest name; a domain whose forest lookup
            // fails contributes nothing.
            IEnumerable<string> trustedDomainForests = trustedDomains.SelectMany(SafeGetForests);
            IEnumerable<string> trustedForests = SafeGetTrustedForests();
            string currentForest = SafeGetCurrentForest();
            // The current forest is added only when it is not null, the same rule as for the
            // current domain.
            IEnumerable<string> allForests = trustedDomainForests.Concat(trustedForests).Concat(currentForest != null ? currentForest.ToEnumerable() : Enumerable.Empty<string>());
            // As with domains, duplicates are removed ignoring case and the result is
            // materialised, so a forest reached through several trusted domains appears once.
            return allForests.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }


        // Gets the forest that the current domain belongs to and safely handles exceptions
        // 
        // Returns: Forest that the current domain belongs to, null if the current domain is not joined to an Active
        // Directory domain
        private string SafeGetCurrentForest()
        {
            try
            {
                return discoveryUtilities.GetCurrentForest();
            }
            catch (ActiveDirectoryException e)
            {
                Logger.Error("Failed to get the current forest for the current domain. See the exception for details.", e);
                // Null here means either not joined to a domain or a failed lookup; callers cannot
                // tell the two apart.
                return null;
            }
        }


        // Gets the current domain and safely handles exceptions
        // 
        // Returns: Current domain, null if the current domain is not joined to an Active Directory domain
        private string SafeGetCurrentDomain()
        {
            try
            {
                return discoveryUtilities.GetCurrentDomain();
            }
            catch (ActiveDirectoryException e)
            {
                Logger.Error("Failed to get the current domains for the current domain. See the exception for details.", e);
                return null;
            }
        }


        // Gets all trusted domains and safely handles exceptions
        // 
        // Returns: Enumerable with all trusted domains, an empty enumerable if the current domain is not joined to an
        // Active Directory domain
        private IEnumerable<string> SafeGetTrustedDomains()
        {
            try
            {
                return discoveryUtilities.GetTrustedDomains();
            }
            catch (ActiveDirectoryException e)
            {
                Logger.Error("Failed to get trusted domains for the current domain. See the exception for details.", e);
                return Enumerable.Empty<string>();
            }
        }


        // Gets all trusted forests and safely handles exceptions
        // 
        // Returns: Enumerable with all trusted forests, an empty enumerable if the current domain is not joined to an
        // Active Directory domain
        private IEnumerable<string> SafeGetTrustedForests()
        {
            try
            {
                return discoveryUtilities.GetTrustedForests();
            }
            catch (ActiveDirectoryException e)
            {
                Logger.Error("Failed to get trusted forests for the current domain. See the exception for details.", e);
                return Enumerable.Empty<string>();
            }
        }


        // Gets the forest that the specified domain belongs to and safely handles exceptions
        // 
        // domain: Domain to get forest name of
        // 
        // Returns: Forest that the specified domain belongs to
        private IEnumerable<string> SafeGetForests(string domain)
        {
            AssertionHelper.NotNull(domain, nameof(domain));

            try
            {
                // The single forest name is wrapped as a one-item sequence so it can feed
                // SelectMany together with the empty-sequence fallback.
                return discoveryUtilities.GetForestName(domain).ToEnumerable();
            }
            catch (ActiveDirectoryException e)
            {
                Logger.Error("Failed to get trusted forests for domain '{0}', see exception for details.", e, domain);
                return Enumerable.Empty<string>();
            }
        }


        // Gets the domains in the specified forest and safely handles exceptions
        // 
        // forestName: Forest to get domains of
        // 
        // Returns: Domains in the specified forest
        private IEnumerable<string> SafeGetForestDomains(string forestName)
        {
            AssertionHelper.NotNull(forestName, nameof(forestName));

            try
            {
                return discoveryUtilities.GetDomainsInForest(forestName);
            }
            catch (ActiveDirectoryException e)
            {
                Logger.Error("Failed to get domains for forest '{0}'. See the exception for details.", e, forestName);
                return Enumerable.Empty<string>();
            }
        }
    }
}
