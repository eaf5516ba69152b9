/*
 * Builds the mobile-specific parts of a user-services session by overriding the creation hooks of
 * TaskQueuedUserServicesSessionFactory. The push metadata mode given to the constructor is shared
 * state: it decides both the device subscription policy's settings and which message metadata
 * strategy is built. Preference loaders for favorites, desktop groups and the mobile preferences
 * package each nest upgradable readers, each made from an older reader, a newer reader and an
 * upgrader, down to a v2 reader. Open conversations use a single v19.1 reader. Every saver writes
 * through a buffered timer driven by a 30-second regular schedule.
 */
using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Mobile.Device;
using CaldaVex.Core.FrontEnd.Mobile.Preferences;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V2;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V25;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V162;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V164;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
using CaldaVex.Core.FrontEnd.UserServices.Model.Favorites;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Preferences.V164;
using CaldaVex.Core.FrontEnd.UserServices.Session;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Preferences.V191;
using IConnector = CaldaVex.Core.Collaboration.Connectors.IConnector;

namespace CaldaVex.Core.FrontEnd.Mobile.Session
{
    /// <summary>
    /// Sealed and internal; it adds no public members, so all of its behaviour is reached through
    /// the base factory calling these overrides.
    /// </summary>
    internal sealed class MobileSessionFactory : TaskQueuedUserServicesSessionFactory
    {
        /// <summary>
        /// Custom-preferences key that both the v16.4 favorites reader and writer take, so what the
        /// saver writes is what the loader reads back; changing it moves both together.
        /// </summary>
        private const string V164FavoritesPreferencesKey = "mlm.v164.favorites";
        /// <summary>
        /// Key shared by the v19.1 open-conversations reader and writer, kept in step the same way
        /// as the favorites key.
        /// </summary>
        private const string V191OpenConversationsPreferencesKey = "mlm.v191.openconversations";

        /// <summary>
        /// Period of the RegularSchedulingPolicy behind every preferences saver built here
        /// (favorites, open conversations, desktop groups and the mobile package), so all of them
        /// flush on the same 30-second cadence.
        /// </summary>
        private static readonly TimeSpan PreferencesSaveInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Read later by GetDeviceSubscriptionPolicy and GetMessageMetadataGenerationStrategy, so
        /// one constructor argument shapes both what a device subscribes to and what metadata a
        /// push message carries.
        /// </summary>
        private readonly PushMessageMetadataGenerationMode pushMessageMetadataGenerationMode;

        /// <summary>
        /// Every argument except the push metadata mode is passed straight to the base factory; the
        /// mode is kept here because only the mobile overrides use it.
        /// </summary>
        public MobileSessionFactory(ILegacyConnectorFactory legacyConnectorFactory, IRepositoryTranslator repositoryTranslator,
            ICounter incomingEventCounter, IScheduledTaskQueuePolicy scheduledTaskQueuePolicy, ITimestampProvider timestampProvider,
            IFileDownloadTokenHandler fileDownloadTokenHandler, IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler, ClientDeviceType clientDeviceType,
            string applicationName, ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatStrategy,
            ISessionClientRequestValidatorFactory sessionClientRequestValidatorFactory, IIceServerConfigurationProvider iceServerConfigurationProvider,
            PushMessageMetadataGenerationMode pushMessageMetadataGenerationMode) : base(legacyConnectorFactory, repositoryTranslator, incomingEventCounter, scheduledTaskQueuePolicy,
                timestampProvider, fileDownloadTokenHandler, userPhotoDownloadTokenHandler, clientDeviceType, applicationName, supportedThumbnailImageFormatStrategy,
                sessionClientRequestValidatorFactory, iceServerConfigurationProvider)
        {
            this.pushMessageMetadataGenerationMode = pushMessageMetadataGenerationMode;
        }

        /// <summary>
        /// The formatter turns message content into display text, and the mobile snippet generator
        /// is built around it.
        /// </summary>
        protected override IMessageSnippetGenerator GetMessageSnippetGenerator(IMessageFormatter<IMessageContent, string> messageContentDisplayTextFormatter)
            => new MobileMessageSnippetGenerator(messageContentDisplayTextFormatter);

        /// <summary>
        /// Fails fast on a null translator before the platform factory is built.
        /// </summary>
        protected override INotificationPreferencesPlatformFactory GetNotificationPreferencesPlatformFactory(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            return new NotificationPreferencesPlatformFactory(repositoryTranslator);
        }

        /// <summary>
        /// Tablets (the Apple and Android tablet identifier types) get TabletSubscriptionPolicy;
        /// any other identifier type, including other device kinds, falls to
        /// MobileSubscriptionPolicy. Both receive the stored push metadata mode.
        /// </summary>
        protected override IDeviceSubscriptionPolicy GetDeviceSubscriptionPolicy(IDeviceIdentifier deviceIdentifier, SupportedModalities supportedModalities,
            IChatTypeResolver chatTypeResolver)
        {
            AssertionHelper.NotNull(deviceIdentifier, nameof(deviceIdentifier));

            // The cast on the second branch gives the conditional expression a common type, since
            // the two policy classes differ.
            return (deviceIdentifier is AppleTabletDeviceIdentifier || deviceIdentifier is AndroidTabletDeviceIdentifier)
                ? new TabletSubscriptionPolicy(deviceIdentifier, pushMessageMetadataGenerationMode)
                : (IDeviceSubscriptionPolicy)new MobileSubscriptionPolicy(deviceIdentifier, pushMessageMetadataGenerationMode);
        }

        /// <summary>
        /// Picks metadata generation from the mode stored at construction, so a bad mode only shows
        /// up when this is first called, not when the factory is made.
        /// </summary>
        protected override IMessageMetadataGenerationStrategy GetMessageMetadataGenerationStrategy(IMessageSnippetGenerator messageSnippetGenerator, ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(messageSnippetGenerator, nameof(messageSnippetGenerator));
            AssertionHelper.NotNull(sessionModel, nameof(sessionModel));

            switch (pushMessageMetadataGenerationMode)
            {
                // An empty composite rather than null lets callers run the strategy without a null
                // check and simply get no metadata.
                case PushMessageMetadataGenerationMode.None:
                    return new CompositeMessageMetadataGenerationStrategy(Enumerable.Empty<IMessageMetadataGenerationStrategy>());
                case PushMessageMetadataGenerationMode.ChatName:
                    return new ChatNameMessageMetadataGenerationStrategy(sessionModel);
                // Composite of three strategies in this order: chat name, then sender name for
                // multiparty chats, then the message snippet. For example, a message in a group
                // chat would pass through all three, each getting the same session model or
                // snippet generator.
                case PushMessageMetadataGenerationMode.MessageSnippet:
                    return new CompositeMessageMetadataGenerationStrategy(EnumerableUtilities.CreateEnumerable<IMessageMetadataGenerationStrategy>(new ChatNameMessageMetadataGenerationStrategy(sessionModel),
                        new MultipartyChatSenderNameMessageMetadataGenerationStrategy(sessionModel), new MessageSnippetMessageMetadataGenerationStrategy(messageSnippetGenerator)));
                // Any enum value outside the three handled cases (such as a cast integer) throws
                // here rather than silently falling back to no metadata.
                default:
                    throw new ArgumentException(nameof(pushMessageMetadataGenerationMode), $"Cannot create message metadata generation strategy for unrecognized message metadata generation mode {pushMessageMetadataGenerationMode}.");
            }
        }

        /// <summary>
        /// The filters provider is built from session state, groups and favorites, all of which
        /// must be non-null.
        /// </summary>
        protected override IWellKnownFiltersProvider GetWellKnownFiltersProvider(ISessionStateModel sessionStateModel, IGroupModelCollection groupsModel, IFavoritesModel favoritesModel)
        {
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(groupsModel, nameof(groupsModel));
            AssertionHelper.NotNull(favoritesModel, nameof(favoritesModel));

            return new WellKnownFiltersProvider(sessionStateModel, groupsModel, favoritesModel);
        }

        /// <summary>
        /// Favorites are read through an upgradable reader whose older side is the full v2 to v16.2
        /// chain from GetPreviousPreferencesReader and whose newer side is the keyed v16.4
        /// favorites reader; the v16.4 upgrader links the two. The converter then maps the v16.4
        /// package to FavoritesPreferencesPackage.
        /// </summary>
        protected override IPreferencesPackageLoader<FavoritesPreferencesPackage> GetFavoritesPreferencesPackageLoader(
            IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment, IShimmableConnector connector)
        {
            AssertionHelper.NotNull(readableCustomPreferencesEnvironment, nameof(readableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(connector, nameof(connector));

            // Built fresh on every call, so this loader has its own reader chain, separate from
            // the desktop groups and mobile preferences loaders.
            var previousPreferencesReader = GetPreviousPreferencesReader(connector);

            var v164FavoritesPreferencesReader = new V164FavoritesPreferencesReader(V164FavoritesPreferencesKey, RepositoryTranslator);
            var v164FavoritesPreferencesUpgrader = new V164FavoritesPreferencesUpgrader();
            return new PreferencesPackageLoader<FavoritesPreferencesPackage, V164FavoritesPreferencesPackage>(
                UpgradableReaderFactory.GetUpgradableReader("v16.2 preferences to v16.4 favorites preferences reader", previousPreferencesReader,
                    v164FavoritesPreferencesReader, v164FavoritesPreferencesUpgrader), readableCustomPreferencesEnvironment, new V164FavoritesPreferencesPackageConverter(), "favourites");
        }

        /// <summary>
        /// Writes happen on a scheduled 30-second timer wrapped in a buffered timer, with a
        /// MaxLimitAsyncOperationBuffer for the pending async work; the converter runs in the
        /// package-to-v16.4 direction here.
        /// </summary>
        protected override IPreferencesSaver<FavoritesPreferencesPackage> GetFavoritesPreferencesPackageSaver(IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory)
        {
            AssertionHelper.NotNull(writableCustomPreferencesEnvironment, nameof(writableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(scheduledTaskTimerFactory, nameof(scheduledTaskTimerFactory));

            var v164FavoritesPreferencesWriter = new V164FavoritesPreferencesWriter(V164FavoritesPreferencesKey, RepositoryTranslator);
            return new PreferencesPackageSaver<FavoritesPreferencesPackage, V164FavoritesPreferencesPackage>(scheduledTaskTimerFactory.CreateBufferedTaskTimer(
                scheduledTaskTimerFactory.CreateScheduledTaskTimer(new RegularSchedulingPolicy(PreferencesSaveInterval))), v164FavoritesPreferencesWriter,
                writableCustomPreferencesEnvironment, new V164FavoritesPreferencesPackageConverter(), new MaxLimitAsyncOperationBuffer(), "favourites");
        }

        /// <summary>
        /// Open conversations have no upgrade chain: only the v19.1 reader under its own key is
        /// consulted. The connector is null-checked but not used to build the loader.
        /// </summary>
        protected override IPreferencesPackageLoader<OpenConversationsPreferencesPackage> GetOpenConversationsPreferencesPackageLoader(
            IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment, IShimmableConnector connector)
        {
            AssertionHelper.NotNull(readableCustomPreferencesEnvironment, nameof(readableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(connector, nameof(connector));

            return new PreferencesPackageLoader<OpenConversationsPreferencesPackage, V191OpenConversationsPreferencesPackage>(
                new V191OpenConversationsPreferencesReader(V191OpenConversationsPreferencesKey, RepositoryTranslator), readableCustomPreferencesEnvironment,
                new V191OpenConversationsPreferencesPackageConverter(), "open conversations");
        }

        /// <summary>
        /// Mirrors the favorites saver: same 30-second buffered timer setup, but with the v19.1
        /// writer and converter and the open-conversations key.
        /// </summary>
        protected override IPreferencesSaver<OpenConversationsPreferencesPackage> GetOpenConversationsPreferencesPackageSaver(IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory)
        {
            AssertionHelper.NotNull(writableCustomPreferencesEnvironment, nameof(writableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(scheduledTaskTimerFactory, nameof(scheduledTaskTimerFactory));

            var v191OpenConversationsPreferencesWriter = new V191OpenConversationsPreferencesWriter(V191OpenConversationsPreferencesKey, RepositoryTranslator);
            return new PreferencesPackageSaver<OpenConversationsPreferencesPackage, V191OpenConversationsPreferencesPackage>(scheduledTaskTimerFactory.CreateBufferedTaskTimer(
                scheduledTaskTimerFactory.CreateScheduledTaskTimer(new RegularSchedulingPolicy(PreferencesSaveInterval))), v191OpenConversationsPreferencesWriter,
                writableCustomPreferencesEnvironment, new V191OpenConversationsPreferencesPackageConverter(), new MaxLimitAsyncOperationBuffer(), "open conversations");
        }

        /// <summary>
        /// Contacts are modelled directly over the connector and session state, with no preferences
        /// loader or saver involved.
        /// </summary>
        protected override IDesktopContactsModel CreateDesktopContactsModel(IConnector connector, ISessionStateModel sessionStateModel)
        {
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));

            return new DesktopContactsModel(connector, sessionStateModel);
        }

        /// <summary>
        /// Builds the desktop groups saver and loader with the private helpers below and hands
        /// both, with the connector and session state, to DesktopGroupsModel.
        /// </summary>
        protected override IDesktopGroupsModel CreateDesktopGroupsModel(ISessionStateModel sessionStateModel, IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory, IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment, IShimmableConnector connector)
        {
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(writableCustomPreferencesEnvironment, nameof(writableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(scheduledTaskTimerFactory, nameof(scheduledTaskTimerFactory));
            AssertionHelper.NotNull(readableCustomPreferencesEnvironment, nameof(readableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(connector, nameof(connector));

            var preferencesSaver = GetDesktopGroupsPreferencesPackageSaver(writableCustomPreferencesEnvironment, scheduledTaskTimerFactory);
            var preferencesLoader = GetDesktopGroupsPreferencesPackageLoader(readableCustomPreferencesEnvironment, connector);

            return new DesktopGroupsModel(sessionStateModel, connector, preferencesLoader, preferencesSaver);
        }

        /// <summary>
        /// Wraps the connector so the mobile preferences package is loaded and saved through it,
        /// but only for sessions that support instant messaging.
        /// </summary>
        protected override IShimmableConnector GetPreferencesAwareConnector(IShimmableConnector connector, IScheduledTaskTimerFactory scheduledTaskTimerFactory,
            SupportedModalities supportedModalities)
        {
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(scheduledTaskTimerFactory, nameof(scheduledTaskTimerFactory));

            // HasFlag tests one bit, so a value such as InstantMessaging combined with other
            // modalities still goes on; without that bit the original connector comes back and no
            // environments, timers, readers or writers are created.
            if (!supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
                return connector;

            var readableCustomPreferencesEnvironment = new ReadableCustomPreferencesEnvironment(connector);
            var writableCustomPreferencesEnvironment = new WritableCustomPreferencesEnvironment(connector);

            // The scheduled timer is wrapped in a buffered timer, the same arrangement used by
            // every other saver in this factory.
            var saveScheduledTaskTimer = scheduledTaskTimerFactory.CreateBufferedTaskTimer(scheduledTaskTimerFactory.CreateScheduledTaskTimer(new RegularSchedulingPolicy(PreferencesSaveInterval)));
            var saveV164PreferencesPackageWriter = new V164PreferencesWriter(RepositoryTranslator);
            // This one converter instance is passed to both the saver and the loader below, so
            // both directions of the mobile package mapping come from the same object.
            var saveV164PreferencesPackageConverter = new V164PreferencesPackageConverter();
            var preferencesPackageSaver = new PreferencesPackageSaver<MobilePreferencesPackage, V164PreferencesPackage>(saveScheduledTaskTimer, saveV164PreferencesPackageWriter,
                writableCustomPreferencesEnvironment, saveV164PreferencesPackageConverter, new MaxLimitAsyncOperationBuffer(), "v16.4 mobile preferences package");

            // The loader's older side is the v2 to v16.2 chain, and its newer side is the unkeyed
            // v16.4 mobile preferences reader, joined by the v16.4 upgrader.
            var loadPreviousPreferencesReader = GetPreviousPreferencesReader(connector);
            var loadV164PreferencesReader = new V164PreferencesReader(RepositoryTranslator);
            var loadV164PreferencesUpgrader = new V164PreferencesUpgrader();
            var v164PreferencesLoader = new PreferencesPackageLoader<MobilePreferencesPackage, V164PreferencesPackage>(UpgradableReaderFactory.GetUpgradableReader(
                "v16.2 preferences to v16.4 preferences reader", loadPreviousPreferencesReader, loadV164PreferencesReader, loadV164PreferencesUpgrader),
                readableCustomPreferencesEnvironment, saveV164PreferencesPackageConverter, "v16.4 mobile preferences package");
            // The saver, the loader and a separate MaxLimitAsyncOperationBuffer are given to the
            // wrapping connector, which is returned in place of the original.
            return new DynamicMobilePreferencesConnector(connector, preferencesPackageSaver, v164PreferencesLoader, new MaxLimitAsyncOperationBuffer());
        }

        /// <summary>
        /// All three arguments are null-checked, but the returned model is built without them, so
        /// nothing here ties it to the custom preferences environments or to a save timer.
        /// </summary>
        protected override IClientPreferencesModel GetClientPreferencesModel(IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment, IScheduledTaskTimerFactory scheduledTaskTimerFactory)
        {
            AssertionHelper.NotNull(writableCustomPreferencesEnvironment, nameof(writableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(readableCustomPreferencesEnvironment, nameof(readableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(scheduledTaskTimerFactory, nameof(scheduledTaskTimerFactory));

            return new MobileClientPreferencesModel();
        }

        /// <summary>
        /// Same pattern as the favorites loader, except that the v16.4 desktop groups reader takes
        /// no key, only the repository translator.
        /// </summary>
        private IPreferencesPackageLoader<DesktopGroupsPackage> GetDesktopGroupsPreferencesPackageLoader(IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment,
            IShimmableConnector connector)
        {
            AssertionHelper.NotNull(readableCustomPreferencesEnvironment, nameof(readableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(connector, nameof(connector));

            var previousPreferencesReader = GetPreviousPreferencesReader(connector);

            var v164DesktopGroupsReader = new V164DesktopGroupsReader(RepositoryTranslator);
            var v164DesktopGroupsUpgrader = new V164DesktopGroupsUpgrader();
            return new PreferencesPackageLoader<DesktopGroupsPackage, V164DesktopGroupsPackage>(
                UpgradableReaderFactory.GetUpgradableReader("v16.2 preferences to v16.4 desktop groups preferences reader", previousPreferencesReader,
                    v164DesktopGroupsReader, v164DesktopGroupsUpgrader), readableCustomPreferencesEnvironment, new V164DesktopGroupsPackageConverter(), "Desktop Groups");
        }

        /// <summary>
        /// Uses the shared 30-second buffered timer setup with the v16.4 desktop groups writer,
        /// which is likewise built without a key.
        /// </summary>
        private IPreferencesSaver<DesktopGroupsPackage> GetDesktopGroupsPreferencesPackageSaver(IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory)
        {
            AssertionHelper.NotNull(writableCustomPreferencesEnvironment, nameof(writableCustomPreferencesEnvironment));
            AssertionHelper.NotNull(scheduledTaskTimerFactory, nameof(scheduledTaskTimerFactory));

            var v164DesktopGroupsPackageWriter = new V164DesktopGroupsWriter(RepositoryTranslator);
            return new PreferencesPackageSaver<DesktopGroupsPackage, V164DesktopGroupsPackage>(scheduledTaskTimerFactory.CreateBufferedTaskTimer(
                scheduledTaskTimerFactory.CreateScheduledTaskTimer(new RegularSchedulingPolicy(PreferencesSaveInterval))), v164DesktopGroupsPackageWriter,
                writableCustomPreferencesEnvironment, new V164DesktopGroupsPackageConverter(), new MaxLimitAsyncOperationBuffer(), "Desktop groups");
        }

        /// <summary>
        /// Builds a two-level chain. The inner upgradable reader pairs the v2 reader with the v2.5
        /// reader through the v2.5 upgrader. The outer one pairs that inner reader with the v16.2
        /// reader through the v16.2 upgrader, the only step that is given the connector. Each call
        /// creates new instances, so callers never share reader objects.
        /// </summary>
        private IReader<IReadableCustomPreferencesEnvironment, V162PreferencesPackage> GetPreviousPreferencesReader(IShimmableConnector connector)
        {
            AssertionHelper.NotNull(connector, nameof(connector));

            var v2PreferencesReader = new V2PreferencesReader(RepositoryTranslator);
            var v25PreferencesReader = new V25PreferencesReader(RepositoryTranslator);
            var upgradeV25PreferencesUpgrader = new V25PreferencesUpgrader();
            // Names of the form "older to newer reader" passed to GetUpgradableReader label each
            // level of the chain.
            var v164V2PreferencesReader = UpgradableReaderFactory.GetUpgradableReader(
                "v2 preferences to v2.5 preferences reader", v2PreferencesReader, v25PreferencesReader, upgradeV25PreferencesUpgrader);

            // The variable name aside, this is the v16.2 reader and forms the newer side of the
            // outer level.
            var v164V25PreferencesReader = new V162PreferencesReader(RepositoryTranslator);
            var v162PreferencesUpgrader = new V162PreferencesUpgrader(connector);
            return UpgradableReaderFactory.GetUpgradableReader("v2.5 preferences to v16.2 preferences reader", v164V2PreferencesReader, v164V25PreferencesReader,
                v162PreferencesUpgrader);
        }
    }
}
