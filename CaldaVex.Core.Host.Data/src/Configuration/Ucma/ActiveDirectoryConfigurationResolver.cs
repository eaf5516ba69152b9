namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.ActiveDirectory;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// Represents an active directory configuration resolver.
    /// </summary>
    public sealed class ActiveDirectoryConfigurationResolver : IActiveDirectoryConfigurationResolver
    {
        private readonly IActiveDirectoryDiscoveryUtilities activeDirectoryDiscoveryUtilities;
        /// <summary>
        /// Global catalog ports; the first, 3268, is used for autodiscovery. Any port in this set
        /// marks the connection as a global catalog.
        /// </summary>
        private static readonly IEnumerable<int> DefaultGlobalCatalogPorts = EnumerableUtilities.CreateEnumerable(3268, 3269);

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDirectoryConfigurationResolver"/> class.
        /// </summary>
        /// <param name="activeDirectoryDiscoveryUtilities"> The active directory discovery utilities. </param>
        public ActiveDirectoryConfigurationResolver(IActiveDirectoryDiscoveryUtilities activeDirectoryDiscoveryUtilities)
        {
            AssertionHelper.NotNull(activeDirectoryDiscoveryUtilities, "activeDirectoryDiscoveryUtilities");

            this.activeDirectoryDiscoveryUtilities = activeDirectoryDiscoveryUtilities;
        }

        /// <summary>
        /// Resolves the given UCMA configuration to an <see cref="ActiveDirectoryConfiguration"/> asynchronously.
        /// </summary>
        /// <param name="ucmaConfiguration"> The UCMA configuration. </param>
        public async Task<ActiveDirectoryConfiguration> ResolveConfigurationAsync(IReadOnlyUcmaAdaptorConfiguration ucmaConfiguration)
        {
            AssertionHelper.NotNull(ucmaConfiguration, "ucmaConfiguration");

            // With autodiscovery off, the configured server and port are used. With it on, the
            // forest name is used with port 3268, whatever port is configured.
            var configuration = !ucmaConfiguration.IsActiveDirectoryAutodiscoveryEnabled
                                    ? new
                                    {
                                        ServerName = ucmaConfiguration.ActiveDirectoryServerName,
                                        ServerPort = ucmaConfiguration.ActiveDirectoryServerPort
                                    }
                                    : new
                                    {
                                        ServerName = ucmaConfiguration.ActiveDirectoryForestName,
                                        ServerPort = DefaultGlobalCatalogPorts.First()
                                    };

            var activeDirectoryServer = configuration.ServerName;
            var activeDirectoryPort = configuration.ServerPort;
            var activeDirectoryTimeout = ucmaConfiguration.ActiveDirectoryTimeout;

            // Also true when a manually configured port is 3268 or 3269, not only under
            // autodiscovery.
            var isGlobalCatalog = DefaultGlobalCatalogPorts.Contains(activeDirectoryPort);

            string namingContext;

            if (ucmaConfiguration.UseDefaultActiveDirectoryNamingContext)
            {
                // On a global catalog port the default search base is empty, so no discovery call
                // is made.
                if (isGlobalCatalog)
                {
                    Logger.Verbose("Resolving an empty naming context as the default for server '{0}' on port '{1}' as the given port is a global catalog.",
                                   activeDirectoryServer, activeDirectoryPort);

                    namingContext = string.Empty;
                }
                else
                {
                    Logger.Verbose("Discovering default directory naming context for server '{0}' on port '{1}' as the given port is not a global catalog.",
                                   activeDirectoryServer, activeDirectoryPort);

                    // Discovery may return null, according to its doc comment. A null here makes
                    // the ActiveDirectoryConfiguration constructor's NotNull assertion throw.
                    namingContext = await DiscoverDefaultNamingContext(activeDirectoryServer, activeDirectoryPort, activeDirectoryDiscoveryUtilities);
                }
            }
            else
            {
                // The configured context is passed through as-is; null again fails the constructor
                // assertion below.
                namingContext = ucmaConfiguration.ActiveDirectoryNamingContext;

                Logger.Verbose("Resolving the pre-configured naming context for server '{0}' on port '{1}' using as '{2}'.",
                               activeDirectoryServer, activeDirectoryPort, namingContext);
            }

            return new ActiveDirectoryConfiguration(activeDirectoryServer, activeDirectoryPort, activeDirectoryTimeout, namingContext, isGlobalCatalog);
        }

        /// <summary>
        /// Attempts to discover the default raw naming context for Lync/Skype for Business.
        /// </summary>
        /// <param name="activeDirectoryServer"> The active directory server. </param>
        /// <param name="activeDirectoryPort"> The active directory port. </param>
        /// <param name="activeDirectoryDiscoveryUtilities"> The active directory discovery utilities. </param>
        /// <returns> Returns the discovered raw naming context if available against the server and port, otherwise null. </returns>
        private static Task<string> DiscoverDefaultNamingContext(string activeDirectoryServer, int activeDirectoryPort, IActiveDirectoryDiscoveryUtilities activeDirectoryDiscoveryUtilities)
        {
            AssertionHelper.NotNull(activeDirectoryServer, "activeDirectoryServer");

            return activeDirectoryDiscoveryUtilities.GetDefaultNamingContextAsync(activeDirectoryServer, activeDirectoryPort);
        }
    }
}
