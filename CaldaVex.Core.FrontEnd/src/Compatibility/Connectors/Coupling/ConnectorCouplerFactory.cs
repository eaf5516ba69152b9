namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Claims;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
    using CaldaVex.Core.FrontEnd.UserServices;
    using PresenceState = CaldaVex.Core.Collaboration.Model.Users.PresenceState;

    /// <summary>
    ///     Couples the connectors of the collaboration back end with the legacy connector contract: it creates a
    ///     shimmable connector that resolves log-on identities with the identity connector, wraps it in the configured
    ///     decorators and the caller's transformation (if any), and puts the next generation shim connector
    ///     (optionally throttled) in front of it.
    /// </summary>
    public sealed class ConnectorCouplerFactory : IThrottlingLegacyConnectorFactory
    {
        private readonly Func<ApplicationType, SupportedModalities, SupportedPreferences, ClientDeviceType, IShimmableConnector> createConnector;

        private readonly IEnumerable<Func<IShimmableConnector, IShimmableConnector>> decorators;

        private readonly IIdentityConnector identityConnector;

        private readonly ITimestampProvider timestampProvider;

        private readonly IStopwatchFactory stopwatchFactory;

        private readonly IExecutionContext executionContext;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConnectorCouplerFactory" /> class.
        /// </summary>
        /// <param name="createConnector">Creates the shimmable connector of the collaboration back end.</param>
        /// <param name="decorators">The connector decorators, applied in order, innermost first.</param>
        /// <param name="capabilities">The capabilities of the created connectors.</param>
        /// <param name="legacyStaticConnectorCapabilities">The static capabilities reported to legacy clients.</param>
        /// <param name="identityConnector">The connector that resolves log-on identities.</param>
        /// <param name="timestampProvider">The source of the current time.</param>
        /// <param name="stopwatchFactory">The factory of stopwatches timing log-on.</param>
        /// <param name="executionContext">The context the shim connectors run their work in.</param>
        public ConnectorCouplerFactory(
            Func<ApplicationType, SupportedModalities, SupportedPreferences, ClientDeviceType, IShimmableConnector> createConnector,
            IEnumerable<Func<IShimmableConnector, IShimmableConnector>> decorators,
            ICapabilities capabilities,
            LegacyStaticConnectorCapabilities legacyStaticConnectorCapabilities,
            IIdentityConnector identityConnector,
            ITimestampProvider timestampProvider,
            IStopwatchFactory stopwatchFactory,
            IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(createConnector, nameof(createConnector));
            AssertionHelper.NotNull(decorators, nameof(decorators));
            AssertionHelper.NotNull(capabilities, nameof(capabilities));
            AssertionHelper.NotNull(legacyStaticConnectorCapabilities, nameof(legacyStaticConnectorCapabilities));
            AssertionHelper.NotNull(identityConnector, nameof(identityConnector));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));
            AssertionHelper.NotNull(stopwatchFactory, nameof(stopwatchFactory));
            AssertionHelper.NotNull(executionContext, nameof(executionContext));

            this.createConnector = createConnector;
            this.decorators = decorators.ToList();
            Capabilities = capabilities;
            LegacyStaticConnectorCapabilities = legacyStaticConnectorCapabilities;
            this.identityConnector = identityConnector;
            this.timestampProvider = timestampProvider;
            this.stopwatchFactory = stopwatchFactory;
            this.executionContext = executionContext;
        }

        public ICapabilities Capabilities { get; }

        public LegacyStaticConnectorCapabilities LegacyStaticConnectorCapabilities { get; }

        public ConnectorCreationResult<CoupledConnector<IConnector, IShimmableConnector>, TTransformationData> CreateCoupledConnector<TTransformationData>(
            ApplicationType applicationType, SupportedModalities supportedModalities, SupportedPreferences supportedPreferences, ClientDeviceType clientDeviceType, string applicationName,
            Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc, IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy)
        {
            return Couple<IConnector, TTransformationData>(applicationType, supportedModalities, supportedPreferences, clientDeviceType, applicationName, transformationFunc, globalLicenseEnforcementPolicy, legacy => legacy);
        }

        public ConnectorCreationResult<IConnector, TTransformationData> CreateLegacyConnector<TTransformationData>(
            ApplicationType applicationType, SupportedModalities supportedModalities, SupportedPreferences supportedPreferences, ClientDeviceType clientDeviceType, string applicationName,
            Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc, IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy)
        {
            var coupled = CreateCoupledConnector(applicationType, supportedModalities, supportedPreferences, clientDeviceType, applicationName, transformationFunc, globalLicenseEnforcementPolicy);
            return new ConnectorCreationResult<IConnector, TTransformationData>(coupled.Connector.LegacyConnector, coupled.TransformationData);
        }

        public ConnectorCreationResult<IThrottlingConnector, TTransformationData> CreateThrottledConnector<TTransformationData>(
            ApplicationType applicationType, SupportedModalities supportedModalities, SupportedPreferences supportedPreferences, ClientDeviceType clientDeviceType, string applicationName,
            Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc, IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy)
        {
            var coupled = CreateCoupledThrottledConnector(applicationType, supportedModalities, supportedPreferences, clientDeviceType, applicationName, transformationFunc, globalLicenseEnforcementPolicy);
            return new ConnectorCreationResult<IThrottlingConnector, TTransformationData>(coupled.Connector.LegacyConnector, coupled.TransformationData);
        }

        public ConnectorCreationResult<CoupledConnector<IThrottlingConnector, IShimmableConnector>, TTransformationData> CreateCoupledThrottledConnector<TTransformationData>(
            ApplicationType applicationType, SupportedModalities supportedModalities, SupportedPreferences supportedPreferences, ClientDeviceType clientDeviceType, string applicationName,
            Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc, IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy)
        {
            return Couple<IThrottlingConnector, TTransformationData>(applicationType, supportedModalities, supportedPreferences, clientDeviceType, applicationName, transformationFunc, globalLicenseEnforcementPolicy,
                legacy => new ThrottlingConnector(legacy, new DockTraverser(), new DefaultAsyncOperationBuffer()));
        }

        public override string ToString()
        {
            return string.Format("[Connector Coupler Factory: Decorators='{0}']", this.decorators.Count());
        }

        private ConnectorCreationResult<CoupledConnector<TLegacyConnector, IShimmableConnector>, TTransformationData> Couple<TLegacyConnector, TTransformationData>(
            ApplicationType applicationType, SupportedModalities supportedModalities, SupportedPreferences supportedPreferences, ClientDeviceType clientDeviceType, string applicationName,
            Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc, IGlobalLicenseEnforcementPolicy globalLicenseEnforcementPolicy,
            Func<IConnector, TLegacyConnector> wrapLegacyConnector)
            where TLegacyConnector : IConnector
        {
            AssertionHelper.NotNull(globalLicenseEnforcementPolicy, nameof(globalLicenseEnforcementPolicy));

            Logger.Verbose("Creating coupled connector for application '{0}' of type '{1}' with modalities '{2}' for device type '{3}'.", applicationName, applicationType, supportedModalities, clientDeviceType);
            var root = new IdentityResolvingConnector(this.createConnector(applicationType, supportedModalities, supportedPreferences, clientDeviceType), this.identityConnector);
            var connector = this.decorators.Aggregate<Func<IShimmableConnector, IShimmableConnector>, IShimmableConnector>(root, (inner, decorate) => decorate(inner));
            var transformed = transformationFunc != null ? transformationFunc(connector) : new ConnectorCreationResult<IShimmableConnector, TTransformationData>(connector, default(TTransformationData));
            var shimmable = transformed.Connector;
            var formatterFactory = new LegacyFcfMessageToMessageContentFormatterFactory(shimmable);
            IConnector legacy = new NextGenerationShimConnector(
                shimmable,
                this.identityConnector,
                new CapabilitiesProvider(Capabilities),
                new ShimConnectorState(shimmable),
                new ShimHelperFactory(),
                new MessageContentToLegacyFcfContentFormatter(shimmable),
                formatterFactory.CreateOutboundMessageFormatter(),
                this.timestampProvider,
                supportedModalities,
                this.executionContext,
                globalLicenseEnforcementPolicy,
                applicationType,
                this.stopwatchFactory);
            var coupled = new CoupledConnector<TLegacyConnector, IShimmableConnector>(wrapLegacyConnector(legacy), shimmable);
            return new ConnectorCreationResult<CoupledConnector<TLegacyConnector, IShimmableConnector>, TTransformationData>(coupled, transformed.TransformationData);
        }

        /// <summary>
        ///     Logs on with the identity that the identity connector resolves from the one it is given (e.g. a user name
        ///     and password turned into a SIP address), as the next generation shim connector does for legacy log-ons.
        /// </summary>
        private sealed class IdentityResolvingConnector : Collaboration.Connectors.AbstractDecoratorConnector
        {
            private readonly IIdentityConnector identityConnector;

            public IdentityResolvingConnector(IShimmableConnector connector, IIdentityConnector identityConnector)
                : base(connector, "Identity Resolving Connector")
            {
                this.identityConnector = identityConnector;
            }

            public override async Task<LogOnResult> LogOnAsync(ClaimsIdentity claimsIdentity, PresenceState? presenceState)
            {
                ClaimsIdentity resolvedIdentity;
                try
                {
                    resolvedIdentity = await this.identityConnector.ResolveClaimsIdentityAsync(claimsIdentity);
                }
                catch (ClaimsTransformationException exception)
                {
                    // A session's log-on ends on a failed authentication; a failed claims transformation is one.
                    throw new AuthenticationException("Cannot log on as the claims identity could not be resolved. See the inner exception for details.", exception,
                        exception.FailureReason == ClaimsTransformationFailureReason.CredentialsInvalid ? AuthenticationFailureReason.InvalidCredentials : AuthenticationFailureReason.Unknown);
                }

                Logger.Verbose("Logging on with identity '{0}' resolved by identity connector '{1}'.", resolvedIdentity.ToFriendlyString(), this.identityConnector);
                return await base.LogOnAsync(resolvedIdentity, presenceState);
            }
        }
    }
}
