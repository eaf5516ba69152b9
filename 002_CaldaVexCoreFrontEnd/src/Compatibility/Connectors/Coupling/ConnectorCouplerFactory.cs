namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Throttling;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Tree;
    using CaldaVex.Core.FrontEnd.UserServices;

    /// <summary>
    ///     Couples the connectors of the collaboration back end with the legacy connector contract: it creates a
    ///     shimmable connector, wraps it in the configured decorators and the caller's transformation, and puts the
    ///     next generation shim connector (optionally throttled) in front of it.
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
            AssertionHelper.NotNull(transformationFunc, nameof(transformationFunc));
            AssertionHelper.NotNull(globalLicenseEnforcementPolicy, nameof(globalLicenseEnforcementPolicy));

            Logger.Verbose("Creating coupled connector for application '{0}' of type '{1}' with modalities '{2}' for device type '{3}'.", applicationName, applicationType, supportedModalities, clientDeviceType);
            var connector = this.decorators.Aggregate(this.createConnector(applicationType, supportedModalities, supportedPreferences, clientDeviceType), (inner, decorate) => decorate(inner));
            var transformed = transformationFunc(connector);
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
    }
}
