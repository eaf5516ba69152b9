/*
 * Builds the complete object graph for one user-services session and returns it wrapped so that
 * calls into it run on a per-session synchronization context. CreateSession asks the subclass for
 * a new context, then wraps the connectors in a perimeter around that context. It then builds the
 * models, deltas, response generators, subscription and observation machinery and managers,
 * roughly in dependency order, and hands them all to a UserServicesSession. Platform-specific
 * pieces come from abstract or virtual hooks that CreateSession calls along the way: snippet
 * generators, filters, preferences loaders and savers, desktop models, the push subscription
 * policy and the preferences-aware connector. State shared across sessions is limited to the
 * injected services, the static message comparer and one HashtagConnectorFactory per factory
 * instance; everything else is created fresh per call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using System.Linq;
using System.Threading;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Ucma;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Delta.NotificationPreferences;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Model.Contacts;
using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
using CaldaVex.Core.FrontEnd.UserServices.Model.Favorites;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.Hashtags;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets;
using CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
using CaldaVex.Core.FrontEnd.UserServices.Model.Profile;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Observation.Policies;
using CaldaVex.Core.FrontEnd.UserServices.Observation.Subscription;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Search;
using CaldaVex.Core.FrontEnd.UserServices.Session.Tasks;
using IConnector = CaldaVex.Core.Collaboration.Connectors.IConnector;
using ILegacyConnector = CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector;
using SynchronizationContextBoundedConnector = CaldaVex.Core.Collaboration.Connectors.SynchronizationContextBoundedConnector;
using SynchronizationContextBoundedLegacyConnector = CaldaVex.Core.FrontEnd.Compatibility.Connectors.SynchronizationContextBoundedConnector;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    ///     Abstract factory for user services model.  Subclasses must specify the synchronization context in which to run the
    ///     user services model.
    /// </summary>
    internal abstract class AbstractUserServicesSessionFactory : IUserServicesSessionFactory
    {
        /// <summary>
        ///     Delay before fetching user info.
        ///     A 1 second delay allows user info requests that arrive within that timeframe to combined into a single request.
        ///     Initial Group Participants Query will get back user information for all participants, so we do not need to wait too
        ///     long for the group participants models to come through.
        /// </summary>
        private static readonly TimeSpan CumulativeUserInfoFetchDelay = TimeSpan.FromSeconds(1);

        /// <summary>
        ///     Frequency with which the favorites, filters, and hidden contacts should be write.
        /// </summary>
        private static readonly TimeSpan PreferencesSaveInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        ///     Frequency at which to check if we need to send an update for unread counts.
        /// </summary>
        private static readonly TimeSpan UnreadNotificationSendInterval = TimeSpan.FromSeconds(10);

        /// <summary>
        /// One comparer instance, shared by every session this class builds, orders conversation
        /// message items by their message timestamps. The same instance goes to both
        /// ConversationMessagesModelFactory and SessionModel, so the two always sort with identical
        /// rules.
        /// </summary>
        private static readonly IComparer<ConversationMessageItem> ConversationMessageItemComparer =
            new ConversationMessageItemMessageComparer(MessageTimestampComparer.Instance);

        /// <summary>
        /// Forwarded unchanged to the legacy connector factory when each session's coupled
        /// connector is created.
        /// </summary>
        private readonly ClientDeviceType clientDeviceType;

        /// <summary>
        /// Creates each session's coupled connector. Its Capabilities are also read during session
        /// building for the conversation messages factory, the group alias length limit and the
        /// session model.
        /// </summary>
        private readonly ILegacyConnectorFactory legacyConnectorFactory;

        /// <summary>
        /// The injected timestamp source, handed to the observation policy factory and to
        /// UserServicesSession. It is separate from the fresh TimestampProvider that CreateSession
        /// makes for the persistent response generator.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Passed to every session's InboundMessageTransformerFactory together with the file URLs
        /// and the file id serializer.
        /// </summary>
        private readonly IFileDownloadTokenHandler fileDownloadTokenHandler;

        /// <summary>
        /// Used only by the per-session UserPhotoUrlFormatter.
        /// </summary>
        private readonly IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler;

        /// <summary>
        /// Passed straight through to each UserServicesSession.
        /// </summary>
        private readonly ICounter incomingEventCounter;

        /// <summary>
        /// Sent with the other client details to the legacy connector factory when the coupled
        /// connector is created.
        /// </summary>
        private readonly string applicationName;

        /// <summary>
        /// Created once in the constructor instead of being injected, so every session made by this
        /// factory instance shares it. Inside the connector transformation it wraps each session's
        /// root connector.
        /// </summary>
        private readonly HashtagConnectorFactory hashtagConnectorFactory;

        /// <summary>
        /// Backs the per-session SynchronizationContextScheduledTaskTimerFactory, so all session
        /// timers are scheduled through this one service.
        /// </summary>
        private readonly ISchedulerService schedulerService;

        /// <summary>
        /// Consulted only through the inbound message transformer factory built for each session.
        /// </summary>
        private readonly ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatStrategy;

        /// <summary>
        /// Produces a ClientRequestValidator per session, chosen by that session's supported
        /// modalities.
        /// </summary>
        private readonly ISessionClientRequestValidatorFactory sessionClientRequestValidatorFactory;

        /// <summary>
        /// Combined in each session with a DynamicIceServerConfigurationProvider inside a composite
        /// provider. This injected one is listed first.
        /// </summary>
        private readonly IIceServerConfigurationProvider iceServerConfigurationProvider;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AbstractUserServicesSessionFactory" /> class.
        /// </summary>
        /// <param name="legacyConnectorFactory">A factory used to create connectors.</param>
        protected AbstractUserServicesSessionFactory(
            [NotNull] ILegacyConnectorFactory legacyConnectorFactory,
            [NotNull] IRepositoryTranslator repositoryTranslator,
            [NotNull] ICounter incomingEventCounter,
            [NotNull] ITimestampProvider timestampProvider,
            [NotNull] IFileDownloadTokenHandler fileDownloadTokenHandler,
            [NotNull] IUserPhotoDownloadTokenHandler userPhotoDownloadTokenHandler,
            ClientDeviceType clientDeviceType,
            [NotNull] string applicationName,
            [NotNull] ISchedulerService schedulerService,
            [NotNull] ISupportedThumbnailImageFormatPolicy supportedThumbnailImageFormatStrategy,
            [NotNull] ISessionClientRequestValidatorFactory sessionClientRequestValidatorFactory,
            [NotNull] IIceServerConfigurationProvider iceServerConfigurationProvider)
        {
            // Every reference argument is checked before any field is assigned, so a failing check
            // stops construction before any state is stored. clientDeviceType is a value type and
            // needs no check.
            AssertionHelper.NotNull(legacyConnectorFactory, "legacyConnectorFactory");
            AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");
            AssertionHelper.NotNull(incomingEventCounter, "incomingEventCounter");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(fileDownloadTokenHandler, "fileDownloadTokenHandler");
            AssertionHelper.NotNull(userPhotoDownloadTokenHandler, "userPhotoDownloadTokenHandler");
            AssertionHelper.NotNull(applicationName, "applicationName");
            AssertionHelper.NotNull(schedulerService, "schedulerService");
            AssertionHelper.NotNull(supportedThumbnailImageFormatStrategy, "supportedThumbnailImageFormatStrategy");
            AssertionHelper.NotNull(sessionClientRequestValidatorFactory, "sessionClientRequestValidatorFactory");
            AssertionHelper.NotNull(iceServerConfigurationProvider, "iceServerConfigurationProvider");

            this.legacyConnectorFactory = legacyConnectorFactory;
            // Kept in a protected property rather than a private field because subclasses receive
            // it again through GetNotificationPreferencesPlatformFactory, and it is also passed to
            // each UserServicesSession.
            RepositoryTranslator = repositoryTranslator;
            this.incomingEventCounter = incomingEventCounter;
            this.timestampProvider = timestampProvider;
            this.fileDownloadTokenHandler = fileDownloadTokenHandler;
            this.userPhotoDownloadTokenHandler = userPhotoDownloadTokenHandler;
            this.clientDeviceType = clientDeviceType;
            this.applicationName = applicationName;
            this.schedulerService = schedulerService;
            this.supportedThumbnailImageFormatStrategy = supportedThumbnailImageFormatStrategy;
            this.sessionClientRequestValidatorFactory = sessionClientRequestValidatorFactory;

            // The hashtag factory is the only collaborator built here rather than injected. The
            // ICE provider assignment that follows completes the set of stored dependencies.
            hashtagConnectorFactory = new HashtagConnectorFactory();
            this.iceServerConfigurationProvider = iceServerConfigurationProvider;
        }

        /// <summary>
        ///     Gets the repository translator.
        /// </summary>
        protected IRepositoryTranslator RepositoryTranslator { get; }

        /// <summary>
        ///     Gets a value indicating whether to catch unhandled exceptions arising from outbound events and interactions.
        /// </summary>
        protected virtual bool CatchUnhandledOutboundExceptions => true;

        /// <summary>
        ///     Creates a <see cref="IUserServicesSession" /> instance.
        /// </summary>
        /// <param name="deviceIdentifier">The device identifier.</param>
        /// <param name="pushTokenPolicy">The device push token policy.</param>
        /// <param name="devicePushToken">The device push token.</param>
        /// <param name="pushConnectionFactory">
        ///     The factory that will be used to to create push connections. Specify
        ///     <see langword="null" /> if no factory has been configured.
        /// </param>
        /// <param name="sessionId">The session identifier.</param>
        /// <param name="fileDownloadSessionId">The file download session identifier.</param>
        /// <param name="createdTime">The time at which the associated session was created, expressed as an offset from UTC.</param>
        /// <param name="supportedModalities">The modalities supported by this client.</param>
        /// <param name="supportedPreferences">The preferences supported by this client.</param>
        /// <param name="fileTransferServerExternalUrl">External URL for the file transfer server.</param>
        /// <param name="fileDownloadServerExternalUrl">External URL for the file download server.</param>
        /// <returns>The new instance.</returns>
        // NOTE: Call to Dispose() is simulated through the cleanup action in our custom SynchronizationContext.
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "This call to Dispose is simulated through the cleanup action in our custom SynchronizationContext.")]
        public IUserServicesSession CreateSession(
            IDeviceIdentifier deviceIdentifier,
            [CanBeNull] IPushTokenPolicy pushTokenPolicy,
            [CanBeNull] IDevicePushToken devicePushToken,
            [CanBeNull] IPushConnectionFactory pushConnectionFactory,
            string sessionId,
            string fileDownloadSessionId,
            DateTimeOffset createdTime,
            SupportedModalities supportedModalities,
            SupportedPreferences supportedPreferences,
            string fileTransferServerExternalUrl,
            string fileDownloadServerExternalUrl)
        {
            // Only the device identifier and the two session ids are checked here. The URLs,
            // modalities and push arguments are passed on without checks, except the conditional
            // push check that follows.
            AssertionHelper.NotNull(deviceIdentifier, "deviceIdentifier");
            AssertionHelper.NotNullOrEmpty(sessionId, "sessionId");
            AssertionHelper.NotNullOrEmpty(fileDownloadSessionId, "fileDownloadSessionId");

            // A push token policy is required only when a push connection factory is supplied,
            // because ObserverFactory later receives both together. For example, a null factory
            // with a null policy is accepted, but a non-null factory with a null policy fails the
            // check.
            if (pushConnectionFactory != null)
            {
                AssertionHelper.NotNull(pushTokenPolicy, "pushTokenPolicy");
            }

            // A new context is obtained from the subclass for every call, so no two sessions share
            // a context. This is the only place CreateSession gets one.
            SynchronizationContext sessionSynchronizationContext = CreateSessionSynchronizationContext();
            // This single perimeter is shared by every bounded connector below and by the returned
            // session wrapper. As a result, the connectors and the session of one session all go
            // through the same context.
            var sessionSynchronizationContextPerimeter = new SynchronizationContextPerimeter(
                sessionSynchronizationContext,
                true);
            // Every timer and saver in this session that takes a timer factory receives this one.
            // That covers the preferences-aware connector, the favorites and open-conversations
            // savers, notification and client preferences, desktop groups, folders, user info
            // fetching, unread counts and the favorites save timer.
            var synchronizationContextBoundedTaskTimerFactory = new SynchronizationContextScheduledTaskTimerFactory(
                schedulerService,
                sessionSynchronizationContext);

            // The factory builds a legacy connector coupled with a shimmable one and lets the
            // lambda transform the root connector. The lambda returns the wrapped connector to be
            // used, paired with the root connector it received, which is read back below as
            // TransformationData.
            ConnectorCreationResult<CoupledConnector<ILegacyConnector, IShimmableConnector>, IShimmableConnector> legacyConnectorCreationResult =
                legacyConnectorFactory.CreateCoupledConnector<IShimmableConnector>(
                    ApplicationType.User,
                    supportedModalities,
                    supportedPreferences,
                    clientDeviceType,
                    applicationName,
                    rootConnector =>
                    {
                        // The wrapping order is fixed: the hashtag connector wraps the root
                        // connector, and the subclass's preferences-aware connector wraps that, so
                        // preferences handling is outermost. The timer factory passed in already
                        // targets the session context.
                        IShimmableConnector result = hashtagConnectorFactory.CreateHashtagConnector(rootConnector);
                        return new ConnectorCreationResult<IShimmableConnector, IShimmableConnector>(
                            GetPreferencesAwareConnector(
                                result,
                                synchronizationContextBoundedTaskTimerFactory,
                                supportedModalities),
                            rootConnector);
                    },
                    AlwaysCompliantGlobalLicenseEnforcementPolicy.Instance);
            // The three results are unpacked from the creation result and then wrapped
            // individually. The unwrapped shimmableConnector is still used directly further on by
            // the file transfer manager, group aliases, folders and the open-conversations loader.
            ILegacyConnector bootstrappedConnector = legacyConnectorCreationResult.Connector.LegacyConnector;
            IShimmableConnector shimmableConnector = legacyConnectorCreationResult.Connector.Connector;
            IShimmableConnector topmostConnector = legacyConnectorCreationResult.TransformationData;

            // Stamp the session's synchronization context onto the connectors.
            var boundedBootstrappedConnector = new SynchronizationContextBoundedLegacyConnector(
                bootstrappedConnector,
                sessionSynchronizationContextPerimeter);
            // Binds the shimmable connector to the session perimeter. Most models receive this
            // bounded instance rather than the raw one.
            var boundedShimmableConnector = new SynchronizationContextBoundedConnector(
                shimmableConnector,
                sessionSynchronizationContextPerimeter);
            // Pairs the two bounded connectors so that code holding the coupled connector sees
            // both halves bound to the session context. This is the instance given to observation,
            // move strategy, profile manager, searches and the session.
            var boundedCoupledConnector = new CoupledConnector<ILegacyConnector, IShimmableConnector>(
                boundedBootstrappedConnector,
                boundedShimmableConnector);

            // The connector from TransformationData is bounded separately. It is used by the chat
            // type resolver, multiparty chats, calls, desktop contacts and groups, and dynamic ICE
            // configuration.
            var boundedTopmostConnector = new SynchronizationContextBoundedConnector(
                topmostConnector,
                sessionSynchronizationContextPerimeter);

            // Factories which will already depend on the session's synchronization context having been established.
            var fileTransferManager = new FileTransferManager(shimmableConnector);
            // One formatter instance feeds both snippet generators, so short snippets and
            // full-text snippets render message content the same way.
            var messageContentDisplayTextFormatter = new MessageContentToDisplayTextFormatter();
            // Subclass hook. The result is reused by private chat states, the session model,
            // response generators, the move-conversation message generator and the session.
            IMessageSnippetGenerator messageSnippetGenerator =
                GetMessageSnippetGenerator(messageContentDisplayTextFormatter);
            // Virtual hook whose default returns a FullTextMessageSnippetGenerator. Only the
            // session model receives it.
            IMessageSnippetGenerator fullTextMessageSnippetGenerator =
                GetFullTextMessageSnippetGenerator(messageContentDisplayTextFormatter);
            // The readable and writable preferences environments both sit on the bounded shimmable
            // connector. Favorites, notification preferences, desktop groups, client preferences
            // and open conversations all share these two instances.
            var readableCustomPreferencesEnvironment =
                new ReadableCustomPreferencesEnvironment(boundedShimmableConnector);
            var writableCustomPreferencesEnvironment =
                new WritableCustomPreferencesEnvironment(boundedShimmableConnector);
            // Holds the session id and modalities. Many later models take it, so it must be
            // created before any of them.
            var sessionStateModel = new SessionStateModel(sessionId, boundedShimmableConnector, supportedModalities);
            // Connector.Connector is the same object as shimmableConnector, so the group
            // participants factory receives the unbounded connector together with the session
            // state model.
            var groupParticipantsModelCollection = new GroupParticipantsModelCollection(
                new GroupParticipantsModelFactory(legacyConnectorCreationResult.Connector.Connector,
                    sessionStateModel));
            // The file id serializer also takes the unbounded shimmable connector. Both message
            // transformer factories share this one instance.
            var fileIdSerializer = new FileIdSerializer(legacyConnectorCreationResult.Connector.Connector);
            // Photo URLs are built from the file transfer server URL, not the download server URL,
            // combined with the file download session id and the photo token handler.
            var userPhotoUrlFormatter = new UserPhotoUrlFormatter(
                fileTransferServerExternalUrl,
                fileDownloadSessionId,
                userPhotoDownloadTokenHandler,
                boundedShimmableConnector);
            // Users are created through a factory that formats photo URLs. The collection also
            // takes the session state model, so user models share session state.
            var userModelCollection = new UserModelCollection(
                new UserModelFactory(boundedShimmableConnector, userPhotoUrlFormatter),
                sessionStateModel);
            // Inbound transformation needs both external URLs, the download token handler, the
            // serializer and the thumbnail policy. The same instance is later given to the session
            // model and the chat history search factory.
            var inboundMessageTransformerFactory = new InboundMessageTransformerFactory(
                fileTransferServerExternalUrl,
                fileDownloadServerExternalUrl,
                fileDownloadTokenHandler,
                fileIdSerializer,
                supportedThumbnailImageFormatStrategy);
            // Outbound transformation needs only the shared serializer.
            var outboundMessageTransformerFactory = new OutboundMessageTransformerFactory(fileIdSerializer);

            // Resolves chat types through the bounded connector from TransformationData. This one
            // resolver is shared by conversation messages, private chats, folders, subscriptions,
            // push responses and observation.
            var chatTypeResolver = new ChatTypeResolver(boundedTopmostConnector);

            // The conversation messages factory combines the bounded connector, users, connector
            // capabilities, both transformer factories, the download session id and the shared
            // static comparer.
            var conversationMessagesModelFactory =
                new ConversationMessagesModelFactory(
                    boundedShimmableConnector,
                    userModelCollection,
                    legacyConnectorFactory.Capabilities,
                    inboundMessageTransformerFactory,
                    outboundMessageTransformerFactory,
                    fileDownloadSessionId,
                    ConversationMessageItemComparer,
                    chatTypeResolver);

            // Each conversation's history is limited to the session model's maximum number of
            // messages per conversation.
            var conversationMessagesModelCollection = new ConversationMessagesModelCollection(
                boundedShimmableConnector,
                conversationMessagesModelFactory,
                SessionModelConstants.MaxMessagesPerConversation);
            // The group alias length limit comes from the legacy connector factory's capabilities.
            // This factory is given the unbounded shimmable connector.
            var groupAliasModelCollection = new GroupAliasModelCollection(
                new GroupAliasModelFactory(
                    shimmableConnector,
                    sessionStateModel,
                    legacyConnectorFactory.Capabilities.AliasMaxLength));

            // The group model factory is created whether or not group chat is enabled, but it is
            // used only in the enabled branch below.
            var groupModelFactory = new GroupModelFactory(boundedShimmableConnector);
            // When GroupChat is not in supportedModalities, a DisabledGroupModelCollection stands
            // in. Downstream code takes IGroupModelCollection and needs no flag check. For
            // example, modalities with only InstantMessaging produce the disabled group
            // collection, disabled filter settings and disabled desktop groups, but real desktop
            // contacts.
            IGroupModelCollection groupsModel = supportedModalities.HasFlag(SupportedModalities.GroupChat)
                ? new GroupModelCollection(
                    groupModelFactory,
                    groupParticipantsModelCollection,
                    conversationMessagesModelCollection,
                    groupAliasModelCollection)
                : (IGroupModelCollection)new DisabledGroupModelCollection();
            // Favorites loading and saving are subclass hooks. The saver receives the
            // session-bound timer factory, so its scheduled saves run on the session context.
            IPreferencesPackageLoader<FavoritesPreferencesPackage> favoritesPreferencesPackageLoader =
                GetFavoritesPreferencesPackageLoader(readableCustomPreferencesEnvironment, boundedShimmableConnector);
            IPreferencesSaver<FavoritesPreferencesPackage> favoritesPreferencesPackageSaver =
                GetFavoritesPreferencesPackageSaver(
                    writableCustomPreferencesEnvironment,
                    synchronizationContextBoundedTaskTimerFactory);
            var favoritesModel = new FavoritesModel(
                favoritesPreferencesPackageLoader,
                favoritesPreferencesPackageSaver);
            // Well-known filters depend on session state, groups and favorites, so this call must
            // follow their creation.
            IWellKnownFiltersProvider wellKnownFiltersProvider =
                GetWellKnownFiltersProvider(sessionStateModel, groupsModel, favoritesModel);
            IFilterSettingsModelCollection filterSettingsModelCollection = supportedModalities.HasFlag(SupportedModalities.GroupChat)
                ? new FilterSettingsModelCollection(
                    sessionStateModel,
                    wellKnownFiltersProvider)
                : (IFilterSettingsModelCollection) new DisabledFilterSettingsModelCollection();
            
            // The platform factory is obtained once per session. It is then used to build the
            // preferences model, notification policy, command manager and initialization response
            // generator, and it is also handed to the session.
            INotificationPreferencesPlatformFactory notificationPreferencesPlatformFactory = GetNotificationPreferencesPlatformFactory(RepositoryTranslator);
            // This id provider is shared by the multiparty chat collection and the session model.
            // The call collection gets its own separate GuidUniqueIdProvider.
            var uniqueIdProvider = new GuidUniqueIdProvider();
            // The single participants collection is given to the multiparty chat factory, the
            // multiparty collection and the session model, so all three see the same participant
            // models.
            var multipartyChatParticipantsModelCollection = new MultipartyChatParticipantsModelCollection(
                new MultipartyChatParticipantsModelFactory(userModelCollection, boundedTopmostConnector));
            var multipartyChatModelFactory = new MultipartyChatModelFactory(
                boundedTopmostConnector,
                multipartyChatParticipantsModelCollection,
                sessionStateModel);
            var multipartyChatModelCollection = new MultipartyChatModelCollection(
                conversationMessagesModelCollection,
                multipartyChatModelFactory,
                boundedTopmostConnector,
                uniqueIdProvider,
                multipartyChatParticipantsModelCollection
            );

            // The platform's preferences model needs groups, users, multiparty chats and filter
            // settings, which is why it is built only after all of them.
            IPreferencesModel preferencesModel = notificationPreferencesPlatformFactory.GetNotificationPreferencesModel(
                deviceIdentifier,
                groupsModel,
                userModelCollection,
                multipartyChatModelCollection,
                filterSettingsModelCollection,
                readableCustomPreferencesEnvironment,
                writableCustomPreferencesEnvironment,
                synchronizationContextBoundedTaskTimerFactory,
                supportedModalities);
            var preferencesPersistenceManager = new PreferencesPersistenceManager(boundedShimmableConnector);
            // Desktop contacts are gated by InstantMessaging, unlike the group-related models,
            // which are gated by GroupChat.
            IDesktopContactsModel desktopContactsModel = supportedModalities.HasFlag(SupportedModalities.InstantMessaging)
                ? (IDesktopContactsModel)CreateDesktopContactsModel(boundedTopmostConnector, sessionStateModel)
                : new DisabledDesktopContactsModel();
            // Desktop groups receive both preferences environments, the session timer factory and
            // the bounded connector from TransformationData when GroupChat is supported.
            IDesktopGroupsModel desktopGroupsModel = supportedModalities.HasFlag(SupportedModalities.GroupChat)
                ? (IDesktopGroupsModel)CreateDesktopGroupsModel(
                    sessionStateModel,
                    writableCustomPreferencesEnvironment,
                    synchronizationContextBoundedTaskTimerFactory,
                    readableCustomPreferencesEnvironment,
                    boundedTopmostConnector)
                : new DisabledDesktopGroupsModel();
            // Subclass hook that builds the client preferences model from both preferences
            // environments and the session timer factory.
            IClientPreferencesModel clientPreferencesModel = GetClientPreferencesModel(
                writableCustomPreferencesEnvironment,
                readableCustomPreferencesEnvironment,
                synchronizationContextBoundedTaskTimerFactory);
            // Private chat states draw on the resolver, snippet generator, conversation messages
            // and users, so they come after all of those.
            var privateChatStateModelCollection = new PrivateChatStateModelCollection(
                new PrivateChatStateModelFactory(boundedShimmableConnector),
                boundedShimmableConnector,
                chatTypeResolver,
                messageSnippetGenerator,
                conversationMessagesModelCollection,
                userModelCollection);
            var callModelFactory = new CallModelFactory(boundedTopmostConnector);
            // Calls depend on both private chat states and multiparty chats, so this collection is
            // built after both.
            var callModelCollection = new CallModelCollection(
                boundedTopmostConnector,
                callModelFactory,
                new GuidUniqueIdProvider(),
                privateChatStateModelCollection,
                multipartyChatModelCollection);
            // The ICE configuration lists the injected provider first and a dynamic provider over
            // the bounded connector second, both inside a composite. The session configuration
            // model itself receives the unbounded shimmable connector.
            var sessionConfigurationModel = new SessionConfigurationModel(
                new CompositeIceServerConfigurationProvider(
                    EnumerableUtilities.CreateEnumerable<IIceServerConfigurationProvider>(
                        new IIceServerConfigurationProvider[] { iceServerConfigurationProvider, new DynamicIceServerConfigurationProvider(boundedTopmostConnector) })),
                legacyConnectorCreationResult.Connector.Connector);
            // Created with no arguments and shared by the folders model, the session model and,
            // through the session model, the profile manager.
            var contactsModel = new ContactsModel();
            // Folder preferences are saved through a buffered timer wrapped around a regular
            // 30-second schedule, the unbounded shimmable connector, a
            // MaxLimitAsyncOperationBuffer and the name "folders".
            var foldersModel = new FoldersModel(
                new FolderStructureUtilities(),
                new FoldersPreferencesSaver(
                    synchronizationContextBoundedTaskTimerFactory.CreateBufferedTaskTimer(
                        synchronizationContextBoundedTaskTimerFactory.CreateScheduledTaskTimer(
                            new RegularSchedulingPolicy(PreferencesSaveInterval))),
                    shimmableConnector,
                    new MaxLimitAsyncOperationBuffer(),
                    "folders"),
                chatTypeResolver,
                groupsModel,
                contactsModel);

            // The session model gathers every model built so far. Later components read sub-models
            // back from it, such as Users, Groups, Hashtags and NotificationPreferences, so
            // everything after this line depends on it existing.
            var sessionModel = new SessionModel(
                sessionId,
                fileDownloadSessionId,
                createdTime,
                supportedModalities,
                boundedShimmableConnector,
                legacyConnectorFactory.Capabilities,
                deviceIdentifier,
                devicePushToken,
                sessionStateModel,
                favoritesModel,
                groupsModel,
                contactsModel,
                groupParticipantsModelCollection,
                userModelCollection,
                filterSettingsModelCollection,
                clientPreferencesModel,
                preferencesModel,
                wellKnownFiltersProvider,
                uniqueIdProvider,
                messageSnippetGenerator,
                fullTextMessageSnippetGenerator,
                preferencesPersistenceManager,
                desktopContactsModel,
                desktopGroupsModel,
                conversationMessagesModelCollection,
                multipartyChatModelCollection,
                inboundMessageTransformerFactory,
                ConversationMessageItemComparer,
                chatTypeResolver,
                multipartyChatParticipantsModelCollection,
                callModelCollection,
                privateChatStateModelCollection,
                sessionConfigurationModel,
                foldersModel,
                groupAliasModelCollection);

            // The two delta factories, plus a group participants one, let SessionDelta build
            // change sets over the session model.
            var conversationMessagesDeltaFactory = new ConversationMessagesDeltaFactory();
            var notificationPreferencesDeltaFactory = new NotificationPreferencesDeltaFactory();
            var sessionDelta = new SessionDelta(
                sessionModel,
                conversationMessagesDeltaFactory,
                notificationPreferencesDeltaFactory,
                new GroupParticipantsDeltaFactory());

            // One message id manager is shared by observation policies, chat history search and
            // the session, so message ids are tracked in a single place per session.
            var messageIdManager = new MessageIdManager();
            // The notification policy, the command manager and the initialization response
            // generator all come from the same platform factory and are keyed by this device. The
            // command manager works against sessionModel.NotificationPreferences.
            INotificationPreferencesPolicy notificationPreferencesPolicy =
                notificationPreferencesPlatformFactory.GetNotificationPreferencesPolicy(
                    deviceIdentifier,
                    sessionModel);
            ICommandManager preferencesCommandManager =
                notificationPreferencesPlatformFactory.GetCommandManager(
                    deviceIdentifier,
                    sessionModel.NotificationPreferences);

            // A fresh TimestampProvider is used only by the persistent response generator. Other
            // consumers receive the injected timestampProvider.
            var globalTimestampProvider = new TimestampProvider();
            IInitializationResponsePreferencesGenerator initializationResponsePreferencesGenerator =
                notificationPreferencesPlatformFactory.GetInitializationResponsePreferencesGenerator(
                    deviceIdentifier,
                    sessionModel);

            // Subclass hook. Its result is used only by the push response generator.
            IMessageMetadataGenerationStrategy messageMetadataGenerationStrategy =
                GetMessageMetadataGenerationStrategy(messageSnippetGenerator, sessionModel);

            // Builds persistent responses from the model, delta, snippets, notification policy,
            // initialization preferences, well-known filters and the per-session timestamp
            // provider.
            var persistentResponseGenerator = new PersistentResponseGenerator(
                sessionModel,
                sessionDelta,
                messageSnippetGenerator,
                notificationPreferencesPolicy,
                initializationResponsePreferencesGenerator,
                wellKnownFiltersProvider,
                globalTimestampProvider,
                boundedShimmableConnector);

            // A buffered timer over a regular one-second schedule, matching
            // CumulativeUserInfoFetchDelay. No task is set on it here; it is handed to
            // UserInfoManager instead.
            IScheduledTaskTimer fetchUserInfoBufferTaskTimer = synchronizationContextBoundedTaskTimerFactory
                .CreateBufferedTaskTimer(
                    synchronizationContextBoundedTaskTimerFactory.CreateScheduledTaskTimer(
                        new RegularSchedulingPolicy(CumulativeUserInfoFetchDelay)));
            // The user info manager combines users, the bounded connector, a retry provider
            // constructed with 3, and the buffered fetch timer.
            var userManager = new UserInfoManager(
                userModelCollection,
                boundedShimmableConnector,
                new IncrementalOperationRetryProvider(3),
                fetchUserInfoBufferTaskTimer);

            // Subscriptions are produced from a factory over the session model, persistent
            // responses, user manager and chat resolver, plus an inflator over the session model.
            var subscriptionGenerator = new SubscriptionGenerator(
                new SubscriptionFactory(
                    sessionModel,
                    persistentResponseGenerator,
                    userManager,
                    chatTypeResolver),
                new SubscriptionDefinitionInflator(sessionModel));

            // Subclass hook that decides the device's own push subscription from its identifier,
            // modalities and the chat resolver.
            IDeviceSubscriptionPolicy devicePushSubscriptionPolicy = GetDeviceSubscriptionPolicy(
                deviceIdentifier,
                supportedModalities,
                chatTypeResolver);
            // Push responses use the metadata strategy and notification policy rather than the
            // snippet generator directly.
            var pushResponseGenerator = new PushResponseGenerator(
                sessionModel,
                sessionDelta,
                notificationPreferencesPolicy,
                messageMetadataGenerationStrategy,
                chatTypeResolver);
            // One connection monitor is shared by the persistent response manager, the observer
            // manager and the session.
            var persistentConnectionMonitor = new PersistentConnectionMonitor();
            var persistentResponseManager = new PersistentResponseManager(persistentConnectionMonitor);
            // The push manager gets a connection only when both a push factory and a device token
            // exist. For example, a factory with a null token, or a token with a null factory,
            // both yield a null connection.
            var pushResponseManager = new PushResponseManager(
                pushConnectionFactory == null || devicePushToken == null
                    ? null
                    : pushConnectionFactory.CreatePushConnection(devicePushToken));
            var subscriptionProvider = new SubscriptionProvider(
                subscriptionGenerator,
                devicePushSubscriptionPolicy,
                sessionModel,
                userManager,
                persistentResponseGenerator);
            var subscriptionManager = new SubscriptionManager(subscriptionProvider);
            var modelUpdater = new ModelUpdater(sessionModel);
            // A buffered timer over a regular 10-second schedule. Its task cannot be set yet,
            // because SendUnreadCountsTask needs the observer manager, which needs the observation
            // policies manager, which itself takes this timer.
            IScheduledTaskTimer sendUnreadCountsScheduledTaskTimer =
                synchronizationContextBoundedTaskTimerFactory.CreateBufferedTaskTimer(
                    synchronizationContextBoundedTaskTimerFactory.CreateScheduledTaskTimer(
                        new RegularSchedulingPolicy(UnreadNotificationSendInterval)));

            // The same observation state is given to the policy factory and the observer factory,
            // so policies and observers share it.
            var observationState = new ObservationState();
            var synchronizationManager = new SynchronizationManager(subscriptionManager);
            // The mention and hashtag providers read groups, participants, users and hashtags from
            // the session model. This is why observation is built only after the session model
            // exists.
            var observationPoliciesManager = new ObservationPoliciesManager(
                new SubscriptionBasedObservationPolicyFactory(
                    sessionModel,
                    sessionDelta,
                    modelUpdater,
                    persistentResponseGenerator,
                    pushResponseGenerator,
                    persistentResponseManager,
                    pushResponseManager,
                    boundedCoupledConnector,
                    sendUnreadCountsScheduledTaskTimer,
                    userManager,
                    synchronizationManager,
                    subscriptionManager,
                    preferencesCommandManager,
                    new SendableMentionsProvider(
                        sessionModel.Groups,
                        sessionModel.GroupParticipants,
                        sessionModel.Users,
                        userManager),
                    new SendableHashtagsProvider(
                        sessionModel.Hashtags,
                        new HashtagNormalizer()),
                    messageIdManager,
                    timestampProvider,
                    observationState,
                    chatTypeResolver));
            // The move strategy combines the bounded coupled connector, persistent responses and a
            // message generator built from session users, groups and the snippet generator.
            var movePrivateConversationStrategy = new MovePrivateConversationStrategy(
                sessionModel,
                boundedCoupledConnector,
                persistentResponseManager,
                persistentResponseGenerator,
                new MoveConversationMessageGenerator(sessionModel.Users, sessionModel.Groups, messageSnippetGenerator));
            // Client request validation is chosen once per session from the supported modalities.
            ClientRequestValidator clientRequestValidator =
                sessionClientRequestValidatorFactory.CreateClientRequestValidator(supportedModalities);

            // The user, chat history and group search factories all use the bounded shimmable half
            // of the coupled connector. Chat history search also reuses the shared message id
            // manager, the inbound transformer and the download session id.
            var observerFactory = new ObserverFactory(
                observationState,
                subscriptionManager,
                persistentResponseManager,
                persistentResponseGenerator,
                clientRequestValidator,
                synchronizationManager,
                sessionModel,
                pushResponseManager,
                pushConnectionFactory,
                pushTokenPolicy,
                movePrivateConversationStrategy,
                subscriptionProvider,
                new SearchUsersAsyncOperationFactory(boundedCoupledConnector.Connector),
                new SearchChatHistoryAsyncOperationFactory(
                    boundedCoupledConnector.Connector,
                    messageIdManager,
                    inboundMessageTransformerFactory,
                    fileDownloadSessionId),
                new SearchGroupsAsyncOperationFactory(boundedCoupledConnector.Connector),
                boundedCoupledConnector.Connector);
            // Another buffered timer over a 30-second schedule. It is handed to the session
            // without a task set here.
            IScheduledTaskTimer favoritesPreferencesSaveScheduledTaskTimer =
                synchronizationContextBoundedTaskTimerFactory.CreateBufferedTaskTimer(
                    synchronizationContextBoundedTaskTimerFactory.CreateScheduledTaskTimer(
                        new RegularSchedulingPolicy(PreferencesSaveInterval)));
            // The observer manager joins push responses, session state, observer creation,
            // connection monitoring and observation policies.
            var observerManager = new ObserverManager(
                pushResponseGenerator,
                sessionStateModel,
                observerFactory,
                persistentConnectionMonitor,
                observationPoliciesManager);

            // Built only now, because it needs the observer manager. This closes the dependency
            // cycle described at the unread-counts timer.
            var sendUnreadCountsTaskAssigner = new SendUnreadCountsTask(
                subscriptionManager,
                pushResponseGenerator,
                observerManager);
            // Attaching the task here, after the observer manager exists, means the unread-counts
            // timer handed to the policies manager earlier has its task before the session is
            // returned.
            sendUnreadCountsScheduledTaskTimer.SetTask(sendUnreadCountsTaskAssigner);

            // The profile manager reads most of its inputs from the session model. Its
            // open-conversations manager loads through the unbounded shimmable connector and saves
            // through the session timer factory.
            var profileManager = new ProfileManager(
                sessionModel.SessionState,
                groupsModel,
                sessionModel.ConversationUnreadCounts,
                favoritesModel,
                sessionModel.Users,
                sessionModel.Contacts,
                sessionModel.NotificationPreferences,
                userManager,
                boundedCoupledConnector,
                preferencesPersistenceManager,
                sessionModel.ClientPreferences,
                sessionModel.Folders,
                new OpenConversationsManager(
                    sessionModel.PrivateChatStates,
                    sessionModel.ConversationMessages,
                    GetOpenConversationsPreferencesPackageLoader(
                        readableCustomPreferencesEnvironment,
                        shimmableConnector),
                    GetOpenConversationsPreferencesPackageSaver(
                        writableCustomPreferencesEnvironment,
                        synchronizationContextBoundedTaskTimerFactory),
                    sessionModel.Users));

            // The session is wrapped with the same perimeter as the connectors, so calls into the
            // session and connector activity share one context. The chat event router is the only
            // consumer of the bounded legacy connector outside the coupled pair.
            return new SynchronizationContextBoundedUserServicesSession(
                new UserServicesSession(
                    boundedCoupledConnector,
                    new ChatEventRouter(boundedBootstrappedConnector),
                    fileTransferManager,
                    sessionModel,
                    sessionDelta,
                    persistentResponseGenerator,
                    messageSnippetGenerator,
                    RepositoryTranslator,
                    incomingEventCounter,
                    persistentConnectionMonitor,
                    notificationPreferencesPlatformFactory,
                    notificationPreferencesPolicy,
                    preferencesCommandManager,
                    messageIdManager,
                    wellKnownFiltersProvider,
                    subscriptionProvider,
                    subscriptionManager,
                    new SessionTaskFactory(),
                    timestampProvider,
                    persistentResponseManager,
                    pushResponseGenerator,
                    observerManager,
                    observationPoliciesManager,
                    favoritesPreferencesSaveScheduledTaskTimer,
                    sendUnreadCountsScheduledTaskTimer,
                    synchronizationManager,
                    profileManager),
                sessionSynchronizationContextPerimeter);
        }

        /// <summary>
        ///     Creates the <see cref="SynchronizationContext" /> to use when creating sessions.
        /// </summary>
        /// <returns>The synchronization context.</returns>
        protected abstract SynchronizationContext CreateSessionSynchronizationContext();

        /// <summary>
        ///     Gets a policy that governs a device's own subscription to events.
        /// </summary>
        /// <param name="deviceIdentifier">
        ///     The associated device identifier.
        /// </param>
        /// <param name="supportedModalities">
        ///     The modalities supported by the client.
        /// </param>
        /// <param name="chatTypeResolver">
        ///     The instance used to resolve a chat's type based on id.
        /// </param>
        /// <returns>The device's subscription policy.</returns>
        protected abstract IDeviceSubscriptionPolicy GetDeviceSubscriptionPolicy(
            IDeviceIdentifier deviceIdentifier,
            SupportedModalities supportedModalities,
            IChatTypeResolver chatTypeResolver);

        /// <summary>
        /// Gets the notification preferences platform factory.
        /// </summary>
        /// <param name="repositoryTranslator">The repository translator.</param>
        /// <returns>The notification preferences platform factory.</returns>
        protected abstract INotificationPreferencesPlatformFactory GetNotificationPreferencesPlatformFactory(IRepositoryTranslator repositoryTranslator);

        /// <summary>
        /// Gets a Full Text Message Snippet Generator
        /// </summary>
        /// <param name="messageContentDisplayTextFormatter">The formatter.</param>
        /// <returns>The Full Text Message Snippet Generator</returns>
        protected virtual IMessageSnippetGenerator GetFullTextMessageSnippetGenerator(
            IMessageFormatter<IMessageContent, string> messageContentDisplayTextFormatter)
        {
            // Default used unless a subclass overrides it. It reuses the shared display-text
            // formatter passed in.
            return new FullTextMessageSnippetGenerator(messageContentDisplayTextFormatter);
        }

        /// <summary>
        /// Gets a message snippet generator
        /// </summary>
        /// <param name="messageContentDisplayTextFormatter">The formatter.</param>
        /// <returns>The message snippet generator</returns>
        protected abstract IMessageSnippetGenerator GetMessageSnippetGenerator(
            IMessageFormatter<IMessageContent, string> messageContentDisplayTextFormatter);

        /// <summary>
        /// Gets a message metadata generation strategy.
        /// </summary>
        /// <param name="messageSnippetGenerator">The message snippet generator.</param>
        /// <param name="sessionModel">The session model.</param>
        /// <returns>The message metadata generation strategy.</returns>
        protected abstract IMessageMetadataGenerationStrategy GetMessageMetadataGenerationStrategy(
            IMessageSnippetGenerator messageSnippetGenerator,
            ISessionModel sessionModel);

        /// <summary>
        ///     Returns a service that provides pre-configured filters that don't need to be persisted.
        /// </summary>
        /// <param name="sessionStateModel">
        ///     The instance of <see cref="ISessionStateModel" />.
        /// </param>
        /// <param name="groupsModel">
        ///     The instance of <see cref="IGroupModelCollection" />.
        /// </param>
        /// <param name="favoritesModel">
        ///     The instance of <see cref="IFavoritesModel" />.
        /// </param>
        /// <returns>An instance of <see cref="IWellKnownFiltersProvider" />.</returns>
        protected abstract IWellKnownFiltersProvider GetWellKnownFiltersProvider(ISessionStateModel sessionStateModel, IGroupModelCollection groupsModel, IFavoritesModel favoritesModel);

        /// <summary>
        ///     Gets the <see cref="IPreferencesPackageLoader{TModel}" /> that should be used to load the favorites preferences
        ///     package.
        /// </summary>
        /// <param name="readableCustomPreferencesEnvironment">An instance of <see cref="IReadableCustomPreferencesEnvironment" />.</param>
        /// <param name="connector">An instance of <see cref="IShimmableConnector" />.</param>
        /// <returns>The <see cref="IPreferencesPackageLoader{TModel}" />.</returns>
        protected abstract IPreferencesPackageLoader<FavoritesPreferencesPackage> GetFavoritesPreferencesPackageLoader(
            IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment,
            IShimmableConnector connector);

        /// <summary>
        ///     Gets the <see cref="IPreferencesSaver{T}" /> that should be used to save the favorites preferences package.
        /// </summary>
        /// <param name="writableCustomPreferencesEnvironment">An instance of <see cref="IWritableCustomPreferencesEnvironment" />.</param>
        /// <param name="scheduledTaskTimerFactory">An instance of <see cref="IScheduledTaskTimerFactory" />.</param>
        /// <returns>The <see cref="IPreferencesSaver{T}" />.</returns>
        protected abstract IPreferencesSaver<FavoritesPreferencesPackage> GetFavoritesPreferencesPackageSaver(
            IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory);

        /// <summary>
        /// Subclass hook called once per CreateSession while building the open conversations
        /// manager. It receives the readable environment and the unbounded shimmable connector.
        /// </summary>
        protected abstract IPreferencesPackageLoader<OpenConversationsPreferencesPackage> GetOpenConversationsPreferencesPackageLoader(
            IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment,
            IShimmableConnector connector);

        /// <summary>
        /// Subclass hook called once per CreateSession alongside the loader. It receives the
        /// writable environment and the session-bound timer factory, so any saves it schedules run
        /// on the session context.
        /// </summary>
        protected abstract IPreferencesSaver<OpenConversationsPreferencesPackage> GetOpenConversationsPreferencesPackageSaver(
            IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory);


        /// <summary>
        /// Creates a <see cref="IDesktopContactsModel"/>
        /// </summary>
        /// <param name="connector">The base connector.</param>
        /// <param name="sessionStateModel">The session state model.</param>
        /// <returns>The created IDesktopContactsModel</returns>
        protected abstract IDesktopContactsModel CreateDesktopContactsModel(
            IConnector connector,
            ISessionStateModel sessionStateModel);

        /// <summary>
        /// Creates a <see cref="IDesktopGroupsModel"/>
        /// </summary>
        /// <param name="sessionStateModel">The session state model.</param>
        /// <param name="writableCustomPreferencesEnvironment">The writable custom preferences environment.</param>
        /// <param name="scheduledTaskTimerFactory">The scheduled task timer factory.</param>
        /// <param name="connector">The base connector.</param>
        /// <param name="readableCustomPreferencesEnvironment">The readable custom preferences environment.</param>
        /// <returns>The created IDesktopGroupsModel</returns>
        protected abstract IDesktopGroupsModel CreateDesktopGroupsModel(
            ISessionStateModel sessionStateModel,
            IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory,
            IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment,
            IShimmableConnector connector);

        /// <summary>
        /// Gets the <see cref="IShimmableConnector"/> to use as the connector with preferences support.
        /// </summary>
        /// <param name="connector">The provided connector.</param>
        /// <param name="scheduledTaskTimerFactory">The scheduled task timer factory.</param>
        /// <param name="supportedModalities">The modalities that the session supports.</param>
        /// <returns>The connector with preferences support.</returns>
        protected abstract IShimmableConnector GetPreferencesAwareConnector(
            IShimmableConnector connector,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory,
            SupportedModalities supportedModalities);

        /// <summary>
        /// Get the <see cref="IClientPreferencesModel"/>
        /// </summary>
        /// <param name="writableCustomPreferencesEnvironment">The writable custom preferences environment.</param>
        /// <param name="readableCustomPreferencesEnvironment">The readable custom preferences environment.</param>
        /// <param name="scheduledTaskTimerFactory">The scheduled task factory.</param>
        /// <returns>The client preferences model.</returns>
        protected abstract IClientPreferencesModel GetClientPreferencesModel(
            IWritableCustomPreferencesEnvironment writableCustomPreferencesEnvironment,
            IReadableCustomPreferencesEnvironment readableCustomPreferencesEnvironment,
            IScheduledTaskTimerFactory scheduledTaskTimerFactory);
    }
}
