namespace CaldaVex.Core.Host
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Connectors.GroupAlias;
    using CaldaVex.Core.Collaboration.EventSourcing;
    using CaldaVex.Core.Collaboration.Connectors.Throttling;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Network.Http;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Throttling;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.Host.Data.Aliases;
    using CaldaVex.Core.Host.Data.Configuration.General;
    using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
    using CaldaVex.Core.Host.Data.Configuration.Ucma;
    using CaldaVex.Core.Host.Data.Database;
    using CaldaVex.Core.Host.GroupAliases;
    using CaldaVex.Core.Infrastructure.Exchange;
    using CaldaVex.Core.Infrastructure.Exchange.Autodiscovery;
    using CaldaVex.Core.Ucma;
    using CaldaVex.Core.Ucma.FileTransfer;
    using CaldaVex.Core.Ucma.Preferences.Database;
    using LegacyPresenceState = CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts.PresenceState;

    /// <summary>
    ///     Step 4: builds the connector coupler, which creates the UCMA connectors with the endpoint settings the
    ///     configuration names, decorates them with the content length and file transfer throttles, and couples
    ///     them with the legacy connector contract.
    /// </summary>
    internal sealed partial class Startup
    {
        private void BuildConnectorCoupler()
        {
            var ucma = configuration.Ucma;
            IGroupChatServerAddressSettings groupChatSettings = ucma.IsGroupChatAutoProvisioningEnabled
                ? (IGroupChatServerAddressSettings)new AutoProvisionedGroupChatServerAddressSettings(ucma.UseMultipleGroupChatPools)
                : new GroupChatServerAddressSettings((ucma.UseMultipleGroupChatPools ? ucma.GroupChatPoolAddresses : new[] { ucma.LookupServerAddress }).Select(a => new Uri(a)).ToList());
            BaseEndpointConnectionSettings endpointSettings = ucma.IsAutoProvisioningEnabled
                ? (BaseEndpointConnectionSettings)new AutoProvisionedGroupChatEnabledEndpointConnectionSettings(groupChatSettings, activeDirectorySearcher)
                : new GroupChatEnabledEndpointConnectionSettings(ucma.ServerName, ucma.ServerPort, groupChatSettings, activeDirectorySearcher);
            endpointSettings.FileTransferRepository = StartFileTransferRepository(ucma.PrivateFileTransferCacheDirectory);
            endpointSettings.LocalPreferencesRepository = new LocalPreferencesRepository(new FileUtilities(), new GuidUniqueIdProvider(), ucma.LocalPreferencesRepositoryDirectory);
            endpointSettings.ExchangeServicesUrlProvider = CreateExchangeServicesUrlProvider(ucma);
            // A connector whose modalities leave group chat out (a client that disables it) takes settings without
            // group chat, as the UCMA connector factory requires, sharing the repositories and the Exchange URL provider.
            BaseEndpointConnectionSettings nonGroupChatEndpointSettings = ucma.IsAutoProvisioningEnabled
                ? (BaseEndpointConnectionSettings)new AutoProvisionedEndpointConnectionSettings(activeDirectorySearcher)
                : new EndpointConnectionSettings(ucma.ServerName, ucma.ServerPort, activeDirectorySearcher);
            nonGroupChatEndpointSettings.FileTransferRepository = endpointSettings.FileTransferRepository;
            nonGroupChatEndpointSettings.LocalPreferencesRepository = endpointSettings.LocalPreferencesRepository;
            nonGroupChatEndpointSettings.ExchangeServicesUrlProvider = endpointSettings.ExchangeServicesUrlProvider;

            var decorators = CreateThrottlingDecorators(configuration.General);
            var groupAliasConnectorFactory = CreateGroupAliasConnectorFactory();
            if (groupAliasConnectorFactory != null)
            {
                Started("the group alias connector factory", groupAliasConnectorFactory);
                decorators.Add(groupAliasConnectorFactory.CreateConnector);
            }

            connectorFactory = new ConnectorCouplerFactory(
                (applicationType, modalities, preferences, deviceType) => ucmaConnectorFactory.Create(applicationType, modalities.HasFlag(SupportedModalities.GroupChat) ? endpointSettings : nonGroupChatEndpointSettings, modalities, preferences, deviceType, new EmptyExecutionContext(), schedulerService),
                decorators,
                ucmaConnectorFactory.Capabilities,
                new LegacyStaticConnectorCapabilities(Enum.GetValues(typeof(LegacyPresenceState)).Cast<LegacyPresenceState>().ToList(), !supportedModalities.HasFlag(SupportedModalities.InstantMessaging)),
                ucmaConnectorFactory.IdentityConnector,
                TimestampProvider.Instance,
                StopwatchFactory.Instance,
                new EmptyExecutionContext());
            Logger.Info("Built connector coupler '{0}' with endpoint settings '{1}'.", connectorFactory, endpointSettings);
        }

        /// <summary>
        ///     Creates the decorators that throttle each connector as the general configuration says: messages, stories
        ///     and uploaded files past their maximum length, and file transfers past the concurrent downloads or uploads.
        /// </summary>
        internal static List<Func<IShimmableConnector, IShimmableConnector>> CreateThrottlingDecorators(IReadOnlyGeneralConfiguration general)
        {
            return new List<Func<IShimmableConnector, IShimmableConnector>>
            {
                connector => new ContentLengthThrottlingConnector(connector)
                {
                    MaximumMessageLength = general.MaximumMessageLength, MaximumStoryLength = general.MaximumStoryLength, MaximumFileSizeLengthKB = general.MaximumUploadFileSizeInKb
                },
                connector => new ConcurrentFileTransferThrottlingConnector(connector, new MaxLimitAsyncOperationBuffer(general.MaximumConcurrentDownloads), new ConcurrentFileTransferThrottlingConnectorAsyncOperationFactory())
                {
                    FileDownloadThrottlePolicy = new MaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounter()) { Enabled = true, MaxConcurrentOperations = general.MaximumConcurrentDownloads },
                    FileUploadThrottlePolicy = new MaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounter()) { Enabled = true, MaxConcurrentOperations = general.MaximumConcurrentUploads }
                }
            };
        }

        /// <summary>
        ///     Creates the Exchange services URL provider the configuration names: autodiscovery over the default
        ///     Autodiscover URLs of each user's domain or over the listed ones when it is enabled, else the static
        ///     EWS URL; <c>null</c> when neither is set.
        /// </summary>
        internal static IExchangeServicesUrlProvider CreateExchangeServicesUrlProvider(IReadOnlyUcmaAdaptorConfiguration ucma)
        {
            if (!ucma.IsExchangeWebServicesAutodiscoveryEnabled)
            {
                return string.IsNullOrEmpty(ucma.ExchangeWebServicesUrl) ? null : new StaticExchangeServicesUrlProvider(ucma.ExchangeWebServicesUrl);
            }

            var autodiscoverUrlProvider = ucma.UseDefaultExchangeAutodiscoverUrls
                ? (IAutodiscoverUrlProvider)new DynamicAutodiscoverUrlProvider()
                : new StaticAutodiscoverUrlProvider(ucma.ExchangeAutodiscoverUrls.ToList());
            var autodiscoverService = new AutodiscoverService(new HttpClient(true, true), new AutodiscoverRequestSerializer(), new AutodiscoverResponseSerializer(),
                new AutodiscoverResponseDataConverter(), new InMemoryCounter("Failed Exchange autodiscovery requests"));
            return new AutodiscoverExchangeServicesUrlProvider(autodiscoverUrlProvider, autodiscoverService, new InMemoryCounter("Exchange autodiscovery requests"),
                new InMemoryCounter("Exchange autodiscovery email address redirects"), new InMemoryCounter("Exchange autodiscovery URL redirects"), OperationMonitor.EmptyOperationMonitor);
        }

        /// <summary>
        ///     Creates the private file transfer cache in its directory (which the management tool makes when it saves
        ///     the configuration, and a local run makes here) and starts it empty when private file transfer is on.
        /// </summary>
        private FileTransferRepository StartFileTransferRepository(string directory)
        {
            var fileUtilities = new FileUtilities();
            var repository = new FileTransferRepository(fileUtilities, directory);
            if (supportedModalities.HasFlag(SupportedModalities.PrivateFileTransfer))
            {
                fileUtilities.CreateDirectory(directory);
                repository.Initialize();
                Started("the private file transfer repository", repository);
            }

            return repository;
        }

        /// <summary>
        ///     Creates the group alias decorator over the group alias database when group aliases are effectively
        ///     enabled (the module supports them, group chat is on, and they are turned on) and the database can be
        ///     reached; otherwise returns <c>null</c>.
        /// </summary>
        private IGroupAliasConnectorFactory CreateGroupAliasConnectorFactory()
        {
            if (!new GroupAliasesConfigurationPolicy().IsGroupAliasesEffectivelyEnabled(configuration.GroupAliases, configuration.General, new GeneralConfigurationPolicy(), modulePolicy))
            {
                return null;
            }

            AliasDbContextFactory.DisableDatabaseInitialization();
            var dbContextFactory = new AliasDbContextFactory(configuration.GroupAliases.DatabaseConnectionString);
            try
            {
                using (var context = dbContextFactory.Create())
                {
                    context.OpenConnection();
                }
            }
            catch (DatabaseOperationException ex)
            {
                Logger.Warn("Group aliases stay off as the group alias database cannot be reached ({0}).", ex.FailureReason);
                return null;
            }

            var aggregateFactory = new GroupAliasAggregateFactory(new GroupAliasEventsStore(dbContextFactory), new EventBus<BaseGroupAliasEventData>(), TimeSpan.FromSeconds(5));
            return new GroupAliasConnectorFactory(ucmaConnectorFactory.Capabilities.AliasMaxLength, new GroupAliasServices(aggregateFactory), new GuidUniqueIdProvider());
        }
    }
}
