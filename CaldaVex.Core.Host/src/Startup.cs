namespace CaldaVex.Core.Host
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Configuration;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;
    using CaldaVex.Core.FrontEnd.UserServices;
    using CaldaVex.Core.Host.Configuration;
    using CaldaVex.Core.Host.Data.Configuration;
    using CaldaVex.Core.Host.Data.Licensing;
    using CaldaVex.Core.Host.Licensing;

    /// <summary>
    ///     Starts the back end in the order its parts imply (configuration, licence, UCMA platform, connectors,
    ///     modules, lobby) and stops what it started in the reverse order. Each step lives in its own file of this
    ///     class.
    /// </summary>
    internal sealed partial class Startup : IDisposable
    {
        private readonly Stack<KeyValuePair<string, IDisposable>> started = new Stack<KeyValuePair<string, IDisposable>>();

        private readonly Dictionary<ModuleIdentifier, IGlobalLicenseEnforcementPolicy> licensePolicies = new Dictionary<ModuleIdentifier, IGlobalLicenseEnforcementPolicy>();

        private HostConfiguration configuration;

        private IModuleConfigurationDependencyPolicy modulePolicy;

        private HostLicense license;

        private IThrottlingLegacyConnectorFactory connectorFactory;

        private SupportedModalities supportedModalities;

        private ISchedulerService schedulerService;

        /// <summary>
        ///     Starts the back end from the given configuration.
        /// </summary>
        /// <exception cref="HostStartException">A step refused to start; the message says why.</exception>
        public Task StartAsync(HostConfiguration hostConfiguration)
        {
            return StartAsync(hostConfiguration, () => HostLicense.ValidateAsync(hostConfiguration.General.LicenseToken));
        }

        /// <summary>
        ///     Starts the back end from the given configuration with the licence that <paramref name="validateLicense" />
        ///     gives in step 2: the host validates its licence token; a test hands in its own outcome, beginning behind
        ///     the licence gate.
        /// </summary>
        /// <exception cref="HostStartException">A step refused to start; the message says why.</exception>
        internal async Task StartAsync(HostConfiguration hostConfiguration, Func<Task<HostLicense>> validateLicense)
        {
            AssertionHelper.NotNull(hostConfiguration, nameof(hostConfiguration));
            configuration = hostConfiguration;

            Logger.Info("Step 1: validating the configuration '{0}'.", configuration);
            modulePolicy = new ModuleConfigurationDependencyPolicyProvider().GetFeatureConfigurationDependencyPolicy(configuration.Modules);
            var errors = HostConfigurationValidator.Validate(configuration, modulePolicy);
            if (errors.Any())
            {
                throw new HostStartException("The configuration is not valid: " + string.Join(" ", errors.Select(e => e.ErrorMessage)));
            }

            Logger.Info("Step 2: validating the licence token for modules '{0}'.", string.Join(", ", configuration.Modules));
            supportedModalities = GetSupportedModalities(configuration.General.AdminConfigurableModalities);
            license = await validateLicense();
            foreach (var module in configuration.Modules)
            {
                var rules = new ModuleConfigurationDependencyPolicyProvider().GetFeatureConfigurationDependencyPolicy(new[] { module }).LicensesValidationRules;
                licensePolicies[module] = new GlobalLicenseEnforcementPolicy(license, new LicenseDataValidatorFactory().CreateLicenseDataValidator(rules), TimestampProvider.Instance);
            }

            // The scheduler every part shares; parts that find it through the service locator find it there.
            schedulerService = new SchedulerService(Enumerable.Empty<ITimerWheel>(), new ThreadPoolNativeImmediateScheduler(new StaticNativeExecutionContextPolicy(new EmptyExecutionContext())));
            ServiceLocator.Instance = new SimpleServiceLocator();
            ServiceLocator.Instance.RegisterObjectForType(schedulerService);

            Logger.Info("Step 3: starting the UCMA platform.");
            await StartPlatformAsync();
            Logger.Info("Step 4: building the connector coupler.");
            BuildConnectorCoupler();
            Logger.Info("Step 4: building the repository translator and the token handlers.");
            BuildServices();
            Logger.Info("Step 5: building the modules and opening the lobby.");
            OpenLobby();
            Logger.Info("The back end has started.");
        }

        /// <summary>
        ///     Stops what was started, the last started first: lobby, sessions, connectors, platform.
        /// </summary>
        public void Dispose()
        {
            while (started.Count > 0)
            {
                var part = started.Pop();
                Logger.Info("Stopping {0}.", part.Key);
                try
                {
                    part.Value.Dispose();
                }
                catch (Exception ex)
                {
                    Logger.Error("Could not stop {0} cleanly.", ex, part.Key);
                }
            }
        }

        private static SupportedModalities GetSupportedModalities(AdminConfigurableModalities modalities)
        {
            var supported = SupportedModalities.None;
            if (modalities.HasFlag(AdminConfigurableModalities.InstantMessaging))
            {
                supported |= SupportedModalities.InstantMessaging | SupportedModalities.Multiparty;
            }

            if (modalities.HasFlag(AdminConfigurableModalities.GroupChat))
            {
                supported |= SupportedModalities.GroupChat;
            }

            if (modalities.HasFlag(AdminConfigurableModalities.Audio))
            {
                supported |= SupportedModalities.PrivateAudio;
            }

            if (modalities.HasFlag(AdminConfigurableModalities.PrivateFileTransfer))
            {
                supported |= SupportedModalities.PrivateFileTransfer;
            }

            return supported;
        }

        /// <summary>
        ///     Remembers a started part, which <see cref="Dispose" /> stops in reverse order.
        /// </summary>
        private void Started(string description, IDisposable part)
        {
            started.Push(new KeyValuePair<string, IDisposable>(description, part));
        }
    }
}
