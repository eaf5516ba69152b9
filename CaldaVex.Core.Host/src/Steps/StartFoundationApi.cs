namespace CaldaVex.Core.Host
{
    using System;
    using System.IO;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Modules.FoundationApi;

    /// <summary>
    ///     Step 5, for the <c>foundationapi</c> module: behind the module's licence policy, builds the module over the
    ///     host's connector coupler and the provisioning files of <c>Config</c> beside the host, starts its agents and
    ///     opens its services.
    /// </summary>
    internal sealed partial class Startup
    {
        /// <summary>
        ///     Gets the connector coupler of step 4, which the modules' sessions and agents share.
        /// </summary>
        internal IThrottlingLegacyConnectorFactory ConnectorFactory => connectorFactory;

        private void StartFoundationApi()
        {
            try
            {
                licensePolicies[ModuleIdentifier.FoundationApi].AssertCompliantAsync().GetAwaiter().GetResult();
            }
            catch (LicenseComplianceException ex)
            {
                Logger.Error("The Foundation API module is not started: {0}", ex.Message);
                return;
            }

            var module = CreateFoundationApiModule(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config"));
            Started("the Foundation API module", module);
            module.Start();
        }

        /// <summary>
        ///     Builds the Foundation API module; its agents take instant messaging and group chat, not multiparty.
        /// </summary>
        /// <param name="configurationDirectory">The folder of <c>Agents.xml</c>, <c>Users.xml</c> and <c>Throttles.xml</c>.</param>
        internal FoundationApiModule CreateFoundationApiModule(string configurationDirectory)
        {
            return new FoundationApiModule(configuration.FoundationApi, configurationDirectory, connectorFactory, schedulerService,
                supportedModalities & (SupportedModalities.InstantMessaging | SupportedModalities.GroupChat));
        }
    }
}
