/*
 * Builds UCMA connectors in two phases behind a per-instance state machine. InitializeAsync runs
 * once: it range-checks the history and presence timing settings, builds the identity connector,
 * creates the collaboration platform through the injected platform factory, and then derives
 * shared formatters, parsers and presence category factories from that platform's feature flags
 * into fields. Create then runs any number of times on an Initialized factory, checks the
 * application type, modalities and Exchange and file transfer settings, and wires a new graph of
 * resolvers, managers and event queues into each UcmaConnector. Dispose shuts the platform down
 * and releases the monitor, authentication manager, HTTP clients and counter bundle.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Xml.Linq;
using CaldaVex.Core.Common.Network.Http;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.StreamHandling;
using CaldaVex.Core.SkypeForBusiness;
using CaldaVex.Core.SkypeForBusiness.Formatting;
using CaldaVex.Core.SkypeForBusiness.Formatting.ConversationHistory;
using CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging;
using CaldaVex.Core.SkypeForBusiness.Formatting.Rtf;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.ActiveDirectory;
using CaldaVex.Core.Ucma.Contacts;
using CaldaVex.Core.Ucma.Conversations;
using CaldaVex.Core.Ucma.Conversations.Archiving;
using CaldaVex.Core.Ucma.Conversations.Multiparty;
using CaldaVex.Core.Ucma.Conversations.Private;
using CaldaVex.Core.Ucma.FileTransfer;
using CaldaVex.Core.Ucma.FileTransfer.Xml;
using CaldaVex.Core.Ucma.Formatting.GroupMessaging;
using CaldaVex.Core.Ucma.GroupMessaging;
using CaldaVex.Core.Ucma.GroupMessaging.FileTransfer;
using CaldaVex.Core.Ucma.Identity;
using CaldaVex.Core.Ucma.Presence;
using CaldaVex.Core.Ucma.Preferences;
using CaldaVex.Core.Ucma.Preferences.Database;
using CaldaVex.Core.Ucma.Preferences.Filters;
using CaldaVex.Core.Ucma.Preferences.Groups;
using CaldaVex.Core.Ucma.Preferences.Invitations;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.UserPhotos;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.EmailAddress;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using CaldaVex.Core.Infrastructure.Exchange.Runtime;
using CaldaVex.Core.Infrastructure.Exchange.WebService;

namespace CaldaVex.Core.Ucma.Runtime
{
    /// <summary>
    /// An abstract UCMA connector factory configured using the Abstract Factory design pattern
    /// to create CaldaVex Core UCMA connectors which provide both a modality abstraction layer
    /// and a collaboration platform abstraction layer.
    /// 
    /// This abstract class provides the framework for creating either UCMA or UCWA modality connectors
    /// and lets form inheritors focus on ensuring the appropriate collaboration platform wrappers and their 
    /// factories are provided to the connector factory as a whole.
    /// </summary>
    /// <typeparam name="TLocalEndpoint">
    /// The form of wrapped collaboration platform type representing both the local endpoint and one which
    /// notifies of the group chat endpoints it produces.
    /// </typeparam>
    /// <typeparam name="TGroupChatEndpoint">
    /// The form of wrapped collaboration platform type created by <typeparamref name="TLocalEndpoint"/> through events
    /// notifications, associated with a specific group-chat.
    /// </typeparam>
    public abstract class AbstractUcmaConnectorFactory<TLocalEndpoint, TGroupChatEndpoint> : IUcmaConnectorFactory<TLocalEndpoint, TGroupChatEndpoint> 
        where TLocalEndpoint : class, IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
        where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
    {
        #region Private Constants

        /// <summary>
        /// This buffer size is used only by the reader in the multipart message processor. The
        /// other AsyncStreamReader instances use their own default.
        /// </summary>
        private const int StreamReaderBufferSize = 1024;

        #endregion

        #region Private Static Read-only Fields

        /// <summary>
        /// Filled in by the static constructor, which runs before any instance field initializer,
        /// so the CreateStateMachine call in each instance's stateMachine initializer always sees
        /// the complete transition table.
        /// </summary>
        private static readonly StateMachineFactory<UcmaConnectorFactoryState> StateMachineFactory;

        /// <summary>
        /// Lower bound of 5 seconds for both the idle and the away state transition delay accepted
        /// by InitializeAsync. Assigned in the static constructor rather than inline, together with
        /// the other three bounds.
        /// </summary>
        private static readonly TimeSpan MinPresenceTransitionDelay;

        /// <summary>
        /// Upper bound of 60 minutes, shared by the idle and away delays. A configured away delay
        /// of 90 minutes would fall outside it and be rejected by AssertInRange.
        /// </summary>
        private static readonly TimeSpan MaxPresenceTransitionDelay;

        /// <summary>
        /// Lower bound of 5 seconds for a configured conversation history save interval. It is
        /// applied only when the history mode enables saving.
        /// </summary>
        private static readonly TimeSpan MinPrivateConversationHistorySaveInterval;

        /// <summary>
        /// Upper bound of 60 minutes for the save interval. The 5 minute default lies inside this
        /// range, but the default itself is never passed through the range check.
        /// </summary>
        private static readonly TimeSpan MaxPrivateConversationHistorySaveInterval;

        #endregion

        #region Readonly Fields

        /// <summary>
        /// Each factory gets its own state machine, starting in Initial, from the shared static
        /// configuration. All lifecycle checks below depend on its current state.
        /// </summary>
        private readonly StateMachine<UcmaConnectorFactoryState> stateMachine = StateMachineFactory.CreateStateMachine();

        /// <summary>
        /// Created once per factory. The same instance goes into the FilterPreferenceConverter
        /// built in the constructor and into every connector returned from Create, so filter ids
        /// are handled by one helper throughout.
        /// </summary>
        private readonly IFilterIdHelper filterIdHelper = new FilterIdHelper();

        /// <summary>
        /// One serializer instance is handed unchanged to every connector this factory creates;
        /// Create never builds a new one.
        /// </summary>
        private readonly IMessageIdSerializer messageIdSerializer = new MessageIdSerializer();

        /// <summary>
        /// Like the message id serializer, this single instance is passed to each connector rather
        /// than built per call.
        /// </summary>
        private readonly IFileIdSerializer fileIdSerializer = new FileIdSerializer();

        /// <summary>
        /// Consulted twice in InitializeAsync: first to derive the authentication mode from the
        /// settings alone, then to create and initialize the platform itself through
        /// PlatformInitializationHelper.
        /// </summary>
        private readonly ICollaborationPlatformFactory<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatformFactory;

        /// <summary>
        /// Almost every monitor, manager and factory built in Create reads its counters from this
        /// bundle, so all connectors of one factory report into the same counters. Create copies
        /// the multiparty counters out of it into a separate bundle object.
        /// </summary>
        private readonly PerformanceCounterBundle counterBundle;

        /// <summary>
        /// Shared by every connector for downloads through FileTransferClient and for user photo
        /// downloads by URI. The factory creates it in the constructor and releases it in Dispose,
        /// whether or not initialization ever ran.
        /// </summary>
        private readonly IHttpClient fileTransferHttpClient;

        /// <summary>
        /// Wrapped per connector by a new ExchangeHttpClient, and also used directly by the
        /// Exchange photo downloader when the endpoint settings do not enable Exchange Online.
        /// </summary>
        private readonly IHttpClient fileTransferExchangeHttpClient;

        /// <summary>
        /// Returned by Create for every connector whose application type is not User or whose
        /// modalities lack InstantMessaging. One instance serves all such connectors.
        /// </summary>
        private readonly IPreferredEndpointManager disabledPreferredEndpointManager = new DisabledPreferredEndpointManager();

        /// <summary>
        /// Chosen when a connector lacks InstantMessaging or is of the Agent application type;
        /// otherwise a new SubscriberNotificationManager is built per connector.
        /// </summary>
        private readonly ISubscriberNotificationManager disabledSubscriberNotificationManager = new DisabledSubscriberNotificationManager();

        /// <summary>
        /// Used, like the other disabled group chat members below, whenever a connector is created
        /// without the GroupChat modality.
        /// </summary>
        private readonly IGroupManager disabledGroupManager = new DisabledGroupManager();

        /// <summary>
        /// Replaces the group search manager for connectors without GroupChat.
        /// </summary>
        private readonly IGroupSearchManager disabledGroupSearchManager = new DisabledGroupSearchManager();

        /// <summary>
        /// Stands in for the group chat length limit. The composite length limit manager in Create
        /// still combines it with the instant message limit manager, so instant message limits
        /// apply either way.
        /// </summary>
        private readonly IMessageLengthLimitManager disabledModalityMessageLengthLimitManager
            = new DisabledModalityMessageLengthLimitManager();

        /// <summary>
        /// Starting value of the conversation aggregate manager in Create. It is replaced only
        /// inside the InstantMessaging block, so without that flag the away-state strategy and
        /// multiparty code see this disabled instance.
        /// </summary>
        private readonly IPrivateConversationAggregateManager disabledPrivateConversationAggregateManager
            = new DisabledPrivateConversationAggregateManager();

        /// <summary>
        /// Starting value of the multiparty manager in Create. It is kept unless the connector has
        /// both InstantMessaging and Multiparty.
        /// </summary>
        private readonly IMultipartyConversationManager disabledMultipartyManager
            = new DisabledMultipartyConversationManager();

        /// <summary>
        /// Given to every connector whose application type is not User.
        /// </summary>
        private readonly IPreferencesManager disabledPreferencesManager = new DisabledPreferencesManager();

        /// <summary>
        /// Used for history search when GroupChat is off.
        /// </summary>
        private readonly IGroupHistorySearchManager disabledGroupHistorySearchManager = new DisabledGroupHistorySearchManager();

        /// <summary>
        /// Used instead of a GroupPoolAffinityManager when GroupChat is not among the connector's
        /// modalities.
        /// </summary>
        private readonly IGroupPoolAffinityManager disabledGroupPoolAffinityManager = new DisabledGroupPoolAffinityManager();

        /// <summary>
        /// Without GroupChat, this disabled resolver is still passed to FileManager and, for User
        /// connectors, to the preferences bundle, so those always receive some resolver.
        /// </summary>
        private readonly IGroupPoolAffinityAddressResolver disabledGroupPoolAffinityAddressResolver
            = new DisabledGroupPoolAffinityAddressResolver();

        /// <summary>
        /// Built in the constructor and handed to each GroupHistorySearchManager, so every
        /// connector validates history search options with the same instance.
        /// </summary>
        private readonly IHistorySearchOptionsValidator historySearchOptionsValidator;

        /// <summary>
        /// Shared by the four presence category parsers created in the constructor and the four
        /// category factories created in InitializeAsync, so each setting type is read and written
        /// through one serializer.
        /// </summary>
        private readonly IPropertyListSerializer propertyListSerializer;

        /// <summary>
        /// One policy instance serves every Agent connector. Every other application type gets a
        /// new UserPresencePublicationPolicy bound to that connector's modalities.
        /// </summary>
        private readonly IPresencePublicationPolicy agentPresencePublicationPolicy = new AgentPresencePublicationPolicy();

        /// <summary>
        /// Combines a merger and a parser for the services presence category. Only
        /// PreferredEndpointManager receives it, so it matters only for User connectors with
        /// InstantMessaging, and those connectors all share this one aggregator.
        /// </summary>
        private readonly CategoryValueAggregator<ServicesCategoryValue> servicesPresenceCategoryValueAggregator
            = new CategoryValueAggregator<ServicesCategoryValue>(new ServicesCategoryValueMerger(), new ServicesCategoryValueParser());

        /// <summary>
        /// Used by the local UserMetadataAugmenter of each connector and by the factory that
        /// fetches user metadata in batches.
        /// </summary>
        private readonly IUserMetadataMerger userMetadataMerger = new UserMetadataMerger();

        /// <summary>
        /// Used once, in InitializeAsync, to turn the supported claim types, the authentication
        /// mode and the identity settings into a list of claims transformations.
        /// </summary>
        private readonly IClaimsTransformationPipelineFactory claimsTransformationPipelineFactory;

        /// <summary>
        /// Built with its own HyperlinkNormalizer, separate from the one InitializeAsync stores in
        /// hyperlinkNormalizer. In each connector the local presence observer, the metadata query
        /// strategy and both presence subscription managers share this instance.
        /// </summary>
        private readonly IPresenceMetadataResolver extendedPresenceMetadataResolver = new PresenceMetadataResolver(
            new HyperlinkNormalizer(), new PhoneNumberSanitizer(), new CategoryDataXmlPhotoIdReader());

        /// <summary>
        /// Handed to each RemotePreferencesRepository built in Create.
        /// </summary>
        private readonly IPreferencesCompressor preferencesCompressor = new PreferencesCompressor();

        /// <summary>
        /// Reused by the group message formatter factory, file transfer operations, the private
        /// conversation factory and the uploaded-file converter that turns uploads into download
        /// links.
        /// </summary>
        private readonly IFileSizeDescriptionGenerator fileSizeBytesToDescriptionGenerator;

        /// <summary>
        /// Supplied by the caller and passed to converters, loaders, conversation factories and
        /// managers. The PresenceCategoryGenerator built in Create is given
        /// TimestampProvider.Instance rather than this field.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Produces a new endpoint id for each connector with private file transfer, and is also
        /// handed to the file transfer cache provider and the preferences bundle. Several other
        /// places in Create build a GuidUniqueIdProvider of their own instead.
        /// </summary>
        private readonly IUniqueIdProvider uniqueIdProvider;

        /// <summary>
        /// Given only to the GroupPoolAffinityManager built for GroupChat connectors, so affinity
        /// caching is shared across those connectors.
        /// </summary>
        private readonly IGroupPoolAffinityCacheProvider groupPoolAffinityCacheProvider;

        /// <summary>
        /// This parser and the others below, built in the constructor, reach only the preferences
        /// bundle of User connectors. Each parser pairs with the category factory of the same
        /// setting type created in InitializeAsync.
        /// </summary>
        private readonly IPresenceCategoryParser<IGroupUpdateSetting> groupUpdateCategoryParser;

        private readonly IPresenceCategoryParser<IGroupSetting> groupPresenceCategoryParser;

        private readonly IPresenceCategoryParser<IFilterSetting> filterPresenceCategoryParser;

        /// <summary>
        /// Depends on the caller's timestamp provider, which is why the constructor builds it after
        /// that field is assigned.
        /// </summary>
        private readonly IGroupPreferenceConverter groupPreferenceConverter;

        private readonly IFilterPreferenceConverter filterPreferenceConverter;

        private readonly IPresenceCategoryParser<IGroupInvitationSetting> invitationCategoryParser;

        /// <summary>
        /// Becomes the limit of the MaxLimitAsyncOperationBuffer through which batched user
        /// metadata queries run in each connector.
        /// </summary>
        private readonly int maxConcurrentUserInfoQueries;

        /// <summary>
        /// Passed to each RemotePresenceManager as the number of users per metadata query batch.
        /// </summary>
        private readonly int userInfoQueriesBatchSize;

        /// <summary>
        /// The defaults are 5 minutes for the save interval, 5 minutes to idle and 15 minutes to
        /// away. InitializeAsync overrides them only with range-checked values.
        /// </summary>
        private readonly TimeSpan defaultConversationHistorySaveInterval = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Copied into idleStateTransitionDelay by the constructor. InitializeAsync may replace
        /// that copy, but this default stays fixed.
        /// </summary>
        private readonly TimeSpan defaultIdleStateTransitionDelay = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Likewise copied into awayStateTransitionDelay, which is the value
        /// PreferredEndpointManager later receives.
        /// </summary>
        private readonly TimeSpan defaultAwayStateTransitionDelay = TimeSpan.FromMinutes(15);

        #endregion

        #region Private Fields

        /// <summary>
        /// Built in InitializeAsync with the 1024-byte reader buffer and consumed only by the
        /// instant message formatter provider.
        /// </summary>
        private IMultipartMessageProcessor multipartMessageProcessor;

        /// <summary>
        /// Created in InitializeAsync after the platform exists, since it depends on whether the
        /// platform supports group RTF messages.
        /// </summary>
        private MessageFormatterFactory groupMessageFormatterFactory;

        /// <summary>
        /// Derived from groupMessageFormatterFactory. The group session factory and history search
        /// result conversion both parse inbound group messages through it.
        /// </summary>
        private IRtfPreferringInboundMessageFormatterFactory inboundGroupMessageFormatterFactory;

        /// <summary>
        /// Wraps the counter bundle and the inbound group formatter factory; each GroupManager
        /// built in Create uses it.
        /// </summary>
        private IGroupSessionFactory groupSessionFactory;

        /// <summary>
        /// Chosen from the platform's RequiresNormalizedSipAddress flag and given to whichever
        /// credential resolution strategy Create picks.
        /// </summary>
        private ISipAddressNormalizationStrategy sipAddressNormalizationStrategy;

        /// <summary>
        /// False until InitializeAsync copies PreventUnhandledThreadPoolExceptions into it. Every
        /// AsynchronousScheduledTaskQueuePolicy built in Create reads it.
        /// </summary>
        private bool swallowUnhandledExceptions;

        /// <summary>
        /// Set by InitializeAsync from the conversation history mode. Create combines it with the
        /// application type and platform modalities before building the trash can and archiver
        /// factories.
        /// </summary>
        private bool isPrivateConversationHistorySavingEnabled;

        /// <summary>
        /// True only for SavingAndLoading. It feeds the advertised capabilities and the history
        /// loader decision in Create.
        /// </summary>
        private bool isPrivateConversationHistoryLoadingEnabled;

        /// <summary>
        /// Combined with the application type in Create to decide whether setting user photos
        /// through Exchange is enabled for a connector.
        /// </summary>
        private bool isPlatformSetUserPhotoEnabled;

        /// <summary>
        /// The modalities enabled for the whole platform. Each connector's modalities are checked
        /// against them, and they also feed the per-application-type history saving and loading
        /// checks.
        /// </summary>
        private SupportedModalities supportedPlatformModalities;

        /// <summary>
        /// Null until CreateAndInitializePlatformAsync completes inside InitializeAsync. Dispose
        /// checks for null before shutting it down.
        /// </summary>
        private IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatform;

        private IMessageTrimmer messageTrimmer;

        private IHyperlinkNormalizer hyperlinkNormalizer;

        /// <summary>
        /// The inline hyperlink parser. Besides the formatter provider and group formatter factory,
        /// the RTF converter uses it when the platform lacks IM RTF hyperlink support.
        /// </summary>
        private IMessagePartParser inlineHyperlinkMessagePartParser;

        private IMessagePartParser formattedHyperlinkMessagePartParser;

        private IMessagePartParser brokenFormattedHyperlinkMessagePartParser;

        private IMessagePartParser brokenHyperlinkMessagePartParser;

        /// <summary>
        /// Chooses among the text, RTF, HTML and multipart inbound formatters. Private
        /// conversations, multiparty conversations and the private history loader all receive it.
        /// </summary>
        private IMessageFormatterStrategy<string, IMessageContent> inboundInstantMessagingMessageFormatterStrategy;

        /// <summary>
        /// Formats outbound multiparty messages from the text, RTF and HTML formatters; unlike the
        /// generation strategies, it gets no toast formatter.
        /// </summary>
        private IMessageFormatter<IMessageContent, IWrappedOutboundInstantMessage> outboundMultipartyMessageFormatter;

        /// <summary>
        /// Measures length with the outbound text formatter. Create gives it to the conversation
        /// managers and combines it with the group chat limit manager in a composite.
        /// </summary>
        private IMessageLengthLimitManager instantMessageLengthLimitManager;

        /// <summary>
        /// Wraps the platform's own presence category factory and feeds the
        /// PresenceCategoryGenerator of each connector.
        /// </summary>
        private IPresenceCategoryFactory presenceCategoryFactory;

        /// <summary>
        /// One instance is shared by every MultipartyConversationFactory built in Create.
        /// </summary>
        private IMultipartyInvitationAsyncOperationFactory multipartyInvitationAsyncOperationFactory;

        /// <summary>
        /// This and the next three category factories all wrap the platform's presence category
        /// factory with the shared property list serializer; only the preference strategies of User
        /// connectors use them.
        /// </summary>
        private IPresenceCategoryFactory<IGroupSetting> groupPresenceCategoryFactory;

        private IPresenceCategoryFactory<IGroupUpdateSetting> groupUpdatePresenceCategoryFactory;

        private IPresenceCategoryFactory<IFilterSetting> filterPresenceCategoryFactory;

        private IPresenceCategoryFactory<IGroupInvitationSetting> invitationPresenceCategoryFactory;

        /// <summary>
        /// Its concrete type follows the runtime type of the platform's connection manager. Dispose
        /// releases it right after the platform shutdown.
        /// </summary>
        private RealTimeConnectionManagerMonitor<TLocalEndpoint, TGroupChatEndpoint> realTimeConnectionManagerMonitor;

        /// <summary>
        /// Shared by instant message length limiting, both conversation managers, the multiparty
        /// formatter and both outbound generation strategies.
        /// </summary>
        private IMessageFormatter<IMessageContent, string> outboundTextMessageFormatter;

        /// <summary>
        /// Single-content or multipart, depending on IsReportingImMediaCapabilitiesSupported; every
        /// private conversation factory receives it.
        /// </summary>
        private IOutboundMessageGenerationStrategy outboundInstantMessagingMessageGenerationStrategy;

        /// <summary>
        /// Taken from the identity settings in InitializeAsync. Apart from Dispose, which releases
        /// it, nothing in this class calls it.
        /// </summary>
        private IAuthenticationManager authenticationManager;

        /// <summary>
        /// Starts at the 5 minute default and reaches PreferredEndpointManager for User connectors
        /// with InstantMessaging.
        /// </summary>
        private TimeSpan idleStateTransitionDelay;

        /// <summary>
        /// Starts at the 15 minute default and goes to the same PreferredEndpointManager as the
        /// idle delay.
        /// </summary>
        private TimeSpan awayStateTransitionDelay;

        /// <summary>
        /// Save interval for both the private and the multiparty archiver factories. It stays at 5
        /// minutes unless saving is enabled and the settings supply a value.
        /// </summary>
        private TimeSpan instantMessagingConversationSavingInterval;

        /// <summary>
        /// Decides in Create whether the away-state strategy declines or closes incoming calls.
        /// </summary>
        private bool isDeclineIncomingCallsWhileAwayEnabled;

        /// <summary>
        /// Built once the platform exists; the inbound and outbound instant message formatters
        /// above are all taken from it.
        /// </summary>
        private MessageFormatterProvider instantMessageFormatterProvider;

        #endregion

        #region Static Ctor

        /// <summary>
        /// Shared by all instances and built once. Allowed transitions are Initial to Initializing
        /// or Disposed, Initializing to Initialized or Disposed, and Initialized to Disposed.
        /// Disposed has no outgoing transition, so the state can only move forward.
        /// </summary>
        static AbstractUcmaConnectorFactory()
        {
            // Configure all of the possible states and transition checkpoints.
            MinPresenceTransitionDelay = TimeSpan.FromSeconds(5);
            // The presence delay bounds and the save interval bounds happen to be equal, 5 seconds
            // to 60 minutes, but are separate fields and can be changed independently.
            MaxPresenceTransitionDelay = TimeSpan.FromMinutes(60);
            MinPrivateConversationHistorySaveInterval = TimeSpan.FromSeconds(5);
            MaxPrivateConversationHistorySaveInterval = TimeSpan.FromMinutes(60);
            // Passing Initial here is what lets the first transition to Initializing in
            // InitializeAsync succeed on a new instance.
            StateMachineFactory = new StateMachineFactory<UcmaConnectorFactoryState>(UcmaConnectorFactoryState.Initial);
            // Initial may also go straight to Disposed, so a factory disposed without ever being
            // initialized still passes the transition check in Dispose and releases its HTTP
            // clients and counter bundle.
            StateMachineFactory
                .When(UcmaConnectorFactoryState.Initial)
                .CanTransition(UcmaConnectorFactoryState.Initializing)
                .CanTransition(UcmaConnectorFactoryState.Disposed);
            // Allowing Disposed from Initializing lets Dispose run during the awaited platform
            // creation. The final transition in InitializeAsync then fails and raises
            // OperationCanceledException.
            StateMachineFactory
                .When(UcmaConnectorFactoryState.Initializing)
                .CanTransition(UcmaConnectorFactoryState.Initialized)
                .CanTransition(UcmaConnectorFactoryState.Disposed);
            // Initialized leads only to Disposed, so a second InitializeAsync is refused and no
            // state leads back to Initial.
            StateMachineFactory
                .When(UcmaConnectorFactoryState.Initialized)
                .CanTransition(UcmaConnectorFactoryState.Disposed);
        }

        #endregion

        #region Ctor

        /// <summary>
        /// The two query limits are stored without validation. Every other dependency must be
        /// non-null.
        /// </summary>
        protected AbstractUcmaConnectorFactory(
            ICollaborationPlatformFactory<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatformFactory,
            IClaimsTransformationPipelineFactory claimsTransformationPipelineFactory,
            PerformanceCounterBundle counterBundle,
            ITimestampProvider timestampProvider,
            IUniqueIdProvider uniqueIdProvider,
            int maxConcurrentUserInfoQueries = 3,
            int userInfoQueriesBatchSize = 20)
        {
            // All five checks run before any field is assigned and before either HttpClient is
            // constructed.
            AssertionHelper.NotNull(collaborationPlatformFactory, nameof(collaborationPlatformFactory));
            AssertionHelper.NotNull(claimsTransformationPipelineFactory, nameof(claimsTransformationPipelineFactory));
            AssertionHelper.NotNull(counterBundle, nameof(counterBundle));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));
            AssertionHelper.NotNull(uniqueIdProvider, nameof(uniqueIdProvider));

            // The platform factory is kept for InitializeAsync; the constructor itself creates
            // nothing that depends on a platform.
            this.collaborationPlatformFactory = collaborationPlatformFactory;
            this.counterBundle = counterBundle;
            this.timestampProvider = timestampProvider;
            this.uniqueIdProvider = uniqueIdProvider;
            // The serializer must exist before the four category parsers below, each of which
            // receives it.
            propertyListSerializer = new PropertyListSerializer();
            // Both HTTP clients belong to the factory and are released in Dispose; connectors
            // built by Create only hold references to them.
            fileTransferHttpClient = new HttpClient();
            fileTransferExchangeHttpClient = new HttpClient(true, true);
            fileSizeBytesToDescriptionGenerator = new FileSizeDescriptionGenerator();
            // The pool affinity cache provider is shared by all connectors of this factory,
            // through their GroupPoolAffinityManager instances.
            groupPoolAffinityCacheProvider = new GroupPoolAffinityCacheProvider(new MultiPoolGroupPoolAffinityCache());
            // The parsers are built here rather than in field initializers because they need
            // propertyListSerializer, which is set just above.
            groupUpdateCategoryParser = new GroupUpdatePresenceCategoryParser(propertyListSerializer);
            groupPresenceCategoryParser = new GroupSettingPresenceCategoryParser(propertyListSerializer);
            // This and the filter converter need timestampProvider, assigned above, so they must
            // stay after that assignment.
            groupPreferenceConverter = new GroupPreferenceConverter(this.timestampProvider);
            filterPresenceCategoryParser = new FilterPresenceCategoryParser(propertyListSerializer);
            // filterIdHelper comes from a field initializer, so it is already set when the
            // constructor body runs.
            filterPreferenceConverter = new FilterPreferenceConverter(filterIdHelper, this.timestampProvider);
            invitationCategoryParser = new GroupInvitationPresenceCategoryParser(propertyListSerializer);
            // The validator has no dependencies and is shared by every GroupHistorySearchManager.
            historySearchOptionsValidator = new HistorySearchOptionsValidator();
            this.claimsTransformationPipelineFactory = claimsTransformationPipelineFactory;
            // Starting the mutable timing fields from their defaults means settings that omit
            // these values leave 5, 5 and 15 minutes in place.
            instantMessagingConversationSavingInterval = defaultConversationHistorySaveInterval;
            idleStateTransitionDelay = defaultIdleStateTransitionDelay;
            awayStateTransitionDelay = defaultAwayStateTransitionDelay;
            // Stored as given. With the defaults, at most 3 user metadata queries run at once,
            // each covering up to 20 users.
            this.maxConcurrentUserInfoQueries = maxConcurrentUserInfoQueries;
            this.userInfoQueriesBatchSize = userInfoQueriesBatchSize;
        }

        #endregion

        #region Properties / Indexers

        /// <summary>
        /// Gets a collection of operations that this connector produces supports.
        /// </summary>
        public ICapabilities Capabilities { get; private set; }

        /// <summary>
        /// Gets a connector which is able to build-up and tear-down the endpoint and the exchange identities.
        /// </summary>
        public IIdentityConnector IdentityConnector { get; private set; }

        /// <summary>
        /// The timeout for operations accross the platform.
        /// </summary>
        public TimeSpan PreferredAsyncOperationTimeout { get; set; } = TimeSpan.FromSeconds(30);

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns once the platform is created and every platform-derived field is set. Order
        /// matters: settings are validated and the identity connector built before the await, and
        /// fields that read platform flags are assigned only after it. A factory disposed while
        /// this is awaiting ends in OperationCanceledException instead of Initialized.
        /// </summary>
        public async Task InitializeAsync(AbstractPlatformInitializationSettings platformInitializationSettings, IEnumerable<string> supportedIdentityClaimTypes)
        {
            // Argument checks precede the disposed check, so a null argument is reported first
            // even on a disposed factory.
            AssertionHelper.NotNull(platformInitializationSettings, nameof(platformInitializationSettings));
            AssertionHelper.NotNull(supportedIdentityClaimTypes, nameof(supportedIdentityClaimTypes));
            AssertNotDisposed("Cannot initialize connector factory as this instance has been disposed.");

            // Only an Initial factory can reach Initializing. The disposed check comes first, so a
            // disposed factory reports ObjectDisposedException rather than "already initialized".
            // If initialization throws after this point, the state stays Initializing and a later
            // call is rejected here.
            if (!stateMachine.Transition(UcmaConnectorFactoryState.Initializing))
            {
                throw new InvalidOperationException("Cannot initialize connector factory as this instance has already been initialized.");
            }

            // Stored as-is for Create; it is not combined with the application type until a
            // connector is built.
            isPlatformSetUserPhotoEnabled = platformInitializationSettings.IsSetUserPhotoEnabled;

            // For example, Saving turns saving on and loading off, SavingAndLoading turns both on,
            // and any other mode leaves both off.
            ConversationHistoryMode conversationHistoryMode = platformInitializationSettings.ConversationHistoryMode;
            // Loading is enabled only with SavingAndLoading, so loading always implies saving.
            // Saving alone does not enable loading.
            isPrivateConversationHistorySavingEnabled = conversationHistoryMode == ConversationHistoryMode.Saving
                                                        || conversationHistoryMode == ConversationHistoryMode.SavingAndLoading;            
            // Because loading requires SavingAndLoading, the loading flag can be true only when
            // the saving flag is true.
            isPrivateConversationHistoryLoadingEnabled = conversationHistoryMode == ConversationHistoryMode.SavingAndLoading;

            // A save interval is read only when saving is enabled. Otherwise any configured value
            // is ignored and not range-checked, and the five-minute default remains.
            if (isPrivateConversationHistorySavingEnabled)
            {
                // When saving is enabled but no interval is configured, the 5 minute default stays
                // in place.
                if (platformInitializationSettings.ConversationHistorySaveInterval.HasValue)
                {
                    // The allowed range is 5 seconds to 60 minutes, inclusive or exclusive as
                    // AssertInRange decides. For example, 90 seconds is accepted and 2 seconds is
                    // rejected.
                    UcmaConnectorDependenciesHelper.AssertInRange(
                        platformInitializationSettings.ConversationHistorySaveInterval.Value,
                        MinPrivateConversationHistorySaveInterval,
                        MaxPrivateConversationHistorySaveInterval,
                        (v, min, max) =>
                            $"The given platform initialization settings specify a conversation history save interval '{v}'"
                            + $" that is not within the allowed range '{min}' to '{max}'.");

                    instantMessagingConversationSavingInterval =
                        platformInitializationSettings.ConversationHistorySaveInterval.Value;
                }
            }

            // Idle and away delays share the 5 second to 60 minute range. An absent value keeps
            // the 5 minute idle default or the 15 minute away default.
            if (platformInitializationSettings.IdleStateTransitionDelay.HasValue)
            {
                // An idle delay of 2 seconds falls below the 5 second minimum; a delay of 10
                // minutes is within range and replaces the default.
                UcmaConnectorDependenciesHelper.AssertInRange(
                    platformInitializationSettings.IdleStateTransitionDelay.Value,
                    MinPresenceTransitionDelay,
                    MaxPresenceTransitionDelay,
                    (v, min, max) =>
                        $"The given platform initialization settings specify an idle state transition delay '{v}'"
                        + $" that is not within the allowed range '{min}' to '{max}'.");

                // The delay is assigned after the range check, so only a value that passed
                // AssertInRange reaches the field.
                idleStateTransitionDelay = platformInitializationSettings.IdleStateTransitionDelay.Value;
            }

            // Nothing here checks the away delay against the idle delay. Each is only
            // range-checked on its own.
            if (platformInitializationSettings.AwayStateTransitionDelay.HasValue)
            {
                // The away check uses the same bounds as the idle check, but its own message text.
                UcmaConnectorDependenciesHelper.AssertInRange(
                    platformInitializationSettings.AwayStateTransitionDelay.Value,
                    MinPresenceTransitionDelay,
                    MaxPresenceTransitionDelay,
                    (v, min, max) =>
                        $"The given platform initialization settings specify an away state transition delay '{v}'"
                        + $" that is not within the allowed range '{min}' to '{max}'");

                // For example, settings with an idle delay of 10 minutes and no away delay give 10
                // minutes idle and the default 15 minutes away.
                awayStateTransitionDelay = platformInitializationSettings.AwayStateTransitionDelay.Value;
            }

            // The mode comes from the platform factory and the settings alone, before any platform
            // exists. It drives both the claims pipeline and the identity validator, and Create
            // later reads the platform's own AuthenticationMode instead.
            AuthenticationMode authenticationMode = collaborationPlatformFactory.GetAuthenticationMode(platformInitializationSettings);

            // The pipeline is built from the caller's supported claim types, the mode and the
            // identity settings; the resulting transformations are wrapped into one
            // CompositeClaimsTransformation below.
            IEnumerable<IClaimsTransformation> claimsTransformations = claimsTransformationPipelineFactory.CreateClaimsTransformationPipeline(supportedIdentityClaimTypes, authenticationMode, platformInitializationSettings.IdentityInitializationSettings);
            // Any authentication mode other than Local gets the remote-authentication identity
            // validator.
            IDataValidator<ClaimsIdentity, ClaimsIdentityValidationErrorCode> identityValidator = authenticationMode != AuthenticationMode.Local
                ? new RemoteAuthenticationClaimsIdentityValidator()
                : (IDataValidator<ClaimsIdentity, ClaimsIdentityValidationErrorCode>)new LocalAuthenticationClaimsIdentityValidator();
            // IdentityConnector is set before the platform is created, so it is already assigned
            // even if platform creation then throws.
            IdentityConnector =
                new ClaimsTransformationIdentityConnector(
                    new DataValidatorClaimsIdentityValidationPolicy<ClaimsIdentityValidationErrorCode>(identityValidator),
                    new CompositeClaimsTransformation(claimsTransformations));

            // The state is Initializing for the whole of this await. Everything after it reads
            // flags of the created platform, so it must run after this call.
            collaborationPlatform = await PlatformInitializationHelper.CreateAndInitializePlatformAsync(platformInitializationSettings, collaborationPlatformFactory);

            // Built after the await; the trimmer and the four parsers below are shared by the
            // instant message formatter provider and the group formatter factory.
            messageTrimmer = new MessageTrimmer();
            hyperlinkNormalizer = new HyperlinkNormalizer();
            // One inline match processor serves both the inline and the broken hyperlink parsers,
            // and the formatted processor likewise serves anchor links and broken formatted links;
            // all share one normalizer.
            HyperlinkMatchProcessor inlineHyperlinkMatchProcessor = new HyperlinkMatchProcessor(hyperlinkNormalizer);
            FormattedHyperlinkMatchProcessor formattedHyperlinkMatchProcessor =
                new FormattedHyperlinkMatchProcessor(hyperlinkNormalizer);
            // Each parser pairs a matcher with a processor; the generic argument is the match type
            // the processor handles, string here and FormattedHyperlinkMatch for the next two.
            inlineHyperlinkMessagePartParser = new MatcherBasedMessagePartParser<string>(new InlineHyperlinkMatcher(), inlineHyperlinkMatchProcessor);
            formattedHyperlinkMessagePartParser = new MatcherBasedMessagePartParser<FormattedHyperlinkMatch>(new AnchorLinkMatcher(), formattedHyperlinkMatchProcessor);
            brokenFormattedHyperlinkMessagePartParser = new MatcherBasedMessagePartParser<FormattedHyperlinkMatch>(
                new BrokenFormattedHyperlinkMatcher(), formattedHyperlinkMatchProcessor);
            brokenHyperlinkMessagePartParser = new MatcherBasedMessagePartParser<string>(new BrokenHyperlinkMatcher(), inlineHyperlinkMatchProcessor);
            // The RTF converter depends on hyperlink support. When the platform supports IM RTF
            // hyperlinks, RTF text becomes plain text parts. Otherwise inline hyperlinks are
            // parsed out of the RTF text.
            AbstractRtfMessagePartConverter<RtfTextMessagePart, IMessagePart> rtfMessagePartConverter = !collaborationPlatform.AreImRtfHyperlinksSupported
                ? (AbstractRtfMessagePartConverter<RtfTextMessagePart, IMessagePart>)new RtfTextMessagePartParserBasedMessagePartConverter(inlineHyperlinkMessagePartParser)
                : new RtfTextMessagePartToPlainTextMessagePartConverter();
            // The processor pairs a sub-stream factory with the stream reader and goes only to the
            // instant message formatter provider.
            multipartMessageProcessor = new MultipartMessageProcessor(new SubStreamFactory(),
                new AsyncStreamReader(StreamReaderBufferSize));
            // The chat id helper is built locally and reaches only the formatter provider.
            WrappedChatIdHelper chatIdHelper = new WrappedChatIdHelper();
            // File transfer support in the formatters follows the platform-wide modalities, not
            // the per-connector ones passed to Create.
            instantMessageFormatterProvider = new MessageFormatterProvider(
                messageTrimmer, inlineHyperlinkMessagePartParser, formattedHyperlinkMessagePartParser,
                brokenFormattedHyperlinkMessagePartParser, brokenHyperlinkMessagePartParser,
                hyperlinkNormalizer, multipartMessageProcessor, chatIdHelper, rtfMessagePartConverter,
                platformInitializationSettings.SupportedModalities.HasFlag(SupportedModalities.PrivateFileTransfer));
            // The inbound strategy receives the provider's text, RTF, HTML and multipart
            // formatters in that order.
            inboundInstantMessagingMessageFormatterStrategy = new InboundMessageFormatterStrategy(
                instantMessageFormatterProvider.GetInboundTextMessageFormatter(),
                instantMessageFormatterProvider.GetInboundRtfMessageFormatter(),
                instantMessageFormatterProvider.GetInboundHtmlMessageFormatter(),
                instantMessageFormatterProvider.GetInboundMultipartMessageFormatter());
            outboundTextMessageFormatter = instantMessageFormatterProvider.GetOutboundTextMessageFormatter();
            // The instant message length limit is measured with the same outbound text formatter
            // that produces the text form of messages.
            instantMessageLengthLimitManager = new ImBasedMessageLengthLimitManager(outboundTextMessageFormatter);
            IMessageFormatter<IMessageContent, string> outboundRtfMessageFormatter =
                instantMessageFormatterProvider.GetOutboundRtfMessageFormatter();
            IMessageFormatter<IMessageContent, string> outboundHtmlMessageFormatter =
                instantMessageFormatterProvider.GetOutboundHtmlMessageFormatter();
            // The toast formatter is used only by the two outbound generation strategies, not by
            // the multiparty formatter.
            IMessageFormatter<IMessageContent, string> outboundToastMessageFormatter =
                instantMessageFormatterProvider.GetOutboundToastMessageFormatter();
            outboundMultipartyMessageFormatter = new MessageContentToWrappedMultipartOutboundInstantMessageFormatter(
                outboundTextMessageFormatter, outboundRtfMessageFormatter, outboundHtmlMessageFormatter);
            // Platforms that report IM media capabilities get one content type per message. Others
            // get a multipart message carrying text, RTF, HTML and toast forms.
            outboundInstantMessagingMessageGenerationStrategy = collaborationPlatform.IsReportingImMediaCapabilitiesSupported
                ? (IOutboundMessageGenerationStrategy)new SingleContentOutboundMessageGenerationStrategy(
                    outboundTextMessageFormatter, outboundRtfMessageFormatter, outboundHtmlMessageFormatter, outboundToastMessageFormatter)
                : new MultipartOutboundMessageGenerationStrategy(
                    outboundTextMessageFormatter, outboundRtfMessageFormatter, outboundHtmlMessageFormatter, outboundToastMessageFormatter);

            // Group messages are sanitized as XML and newline-normalized, then parsed with the
            // same trimmer and hyperlink parsers as instant messages; RTF handling follows
            // IsGroupRtfMessageSupported and file ids go through an RTF converter.
            groupMessageFormatterFactory = new MessageFormatterFactory(
                new XmlSanitizationStrategy(new XmlSanitizer()), new NewLineNormalizer(),
                messageTrimmer, inlineHyperlinkMessagePartParser, formattedHyperlinkMessagePartParser,
                brokenFormattedHyperlinkMessagePartParser, brokenHyperlinkMessagePartParser,
                collaborationPlatform.IsGroupRtfMessageSupported, fileSizeBytesToDescriptionGenerator,
                new RtfFileIdConverter());
            // The inbound factory is taken once here and stored, so every group session and
            // history search conversion uses the same instance.
            inboundGroupMessageFormatterFactory = groupMessageFormatterFactory.GetInboundMessageFormatterFactory();
            groupSessionFactory = new GroupSessionFactory(
                counterBundle,
                inboundGroupMessageFormatterFactory);
            // The monitor type follows the runtime type of the platform's connection manager, not
            // any setting.
            realTimeConnectionManagerMonitor = collaborationPlatform.ConnectionManager is IWrappedRealTimeServerConnectionManager
                ? new RealTimeServerConnectionManagerMonitor<TLocalEndpoint, TGroupChatEndpoint>(collaborationPlatform)
                : new RealTimeConnectionManagerMonitor<TLocalEndpoint, TGroupChatEndpoint>(collaborationPlatform);
            // The platform handler is installed only when the setting asks for it. The same flag,
            // stored below, also makes every task queue built in Create swallow and log failures
            // instead of rethrowing.
            if (platformInitializationSettings.PreventUnhandledThreadPoolExceptions)
            {
                collaborationPlatform.SetUnhandledExceptionHandler(LogAndSwallowUnhandledException);
            }
            // One invitation operation factory is reused by every multiparty conversation factory
            // built later.
            multipartyInvitationAsyncOperationFactory = new MultipartyInvitationAsyncOperationFactory();
            swallowUnhandledExceptions = platformInitializationSettings.PreventUnhandledThreadPoolExceptions;
            // Stored so Create can check each connector's requested modalities against the
            // platform's and pass them to the history checks.
            supportedPlatformModalities = platformInitializationSettings.SupportedModalities;
            
            // The normalization choice follows a platform flag, not any setting.
            sipAddressNormalizationStrategy = collaborationPlatform.RequiresNormalizedSipAddress
                ? (ISipAddressNormalizationStrategy) new NormalizingSipAddressNormalizationStrategy()
                : new NonNormalizingSipAddressNormalizationStrategy();
            // The capabilities advertise history loading only from the platform-wide mode,
            // whatever application type a connector is later created for.
            Capabilities = new UcmaCapabilities(isPrivateConversationHistoryLoadingEnabled, platformInitializationSettings.ComposingTimeoutInterval);

            // These category factories all wrap the platform's presence category factory, so they
            // can only be created after the platform exists.
            presenceCategoryFactory = new PresenceCategoryFactory(collaborationPlatform.PresenceCategoryFactory);
            groupPresenceCategoryFactory = new GroupPresenceCategoryFactory(
                propertyListSerializer, collaborationPlatform.PresenceCategoryFactory);
            groupUpdatePresenceCategoryFactory = new GroupUpdatePresenceCategoryFactory(
                propertyListSerializer, collaborationPlatform.PresenceCategoryFactory);
            filterPresenceCategoryFactory = new FilterPresenceCategoryFactory(
                propertyListSerializer, collaborationPlatform.PresenceCategoryFactory);
            invitationPresenceCategoryFactory = new GroupInvitationPresenceCategoryFactory(
                propertyListSerializer, collaborationPlatform.PresenceCategoryFactory);
            // The authentication manager is read from the identity settings; Dispose is its only
            // other use in this class.
            authenticationManager = platformInitializationSettings.IdentityInitializationSettings.AuthenticationManager;
            // Copied from the settings; Create reads it to pick the away-state conversation
            // handling strategy.
            isDeclineIncomingCallsWhileAwayEnabled = platformInitializationSettings.DeclineIncomingCallsWhileAway;

            // This only fails if Dispose moved the state to Disposed while the platform was being
            // created and initialized. The caller then sees a cancellation rather than an
            // Initialized factory, and the fields assigned above stay set.
            if (!stateMachine.Transition(UcmaConnectorFactoryState.Initialized))
            {
                // Reached only when the state is no longer Initializing; the platform created
                // above is not shut down here.
                throw new OperationCanceledException("Failed to initialize connector factory as the operation was canceled.");
            }
        }

        /// <summary>
        /// Builds a fresh connector graph for one endpoint. Argument and configuration checks run
        /// first, then shared resolvers are created and threaded through every manager, so all
        /// managers of one connector reach the same local endpoint, group chat endpoints and pool
        /// affinity cache. Modality flags and the application type choose between real and disabled
        /// managers, and everything is bundled into a new UcmaConnector.
        /// </summary>
        public IUcmaConnector<TLocalEndpoint, TGroupChatEndpoint> Create(
            ApplicationType applicationType,
            IEndpointConnectionSettings endpointConnectionSettings,
            SupportedModalities supportedModalities,
            SupportedPreferences supportedPreferences,
            ClientDeviceType clientDeviceType,
            IExecutionContext executionContext,
            ISchedulerService schedulerService)
        {
            // Only the reference arguments are null-checked; clientDeviceType is passed on to the
            // local presence manager without any check.
            AssertionHelper.NotNull(endpointConnectionSettings, nameof(endpointConnectionSettings));
            AssertionHelper.NotNull(executionContext, nameof(executionContext));
            CollaborationAssertionHelper.ValidModalities(supportedModalities);
            // Preferences are validated against the modalities requested for this connector, not
            // against the platform's.
            UcmaAssertionHelper.ValidPreferencesForModalities(supportedModalities, supportedPreferences);
            AssertionHelper.NotNull(schedulerService, nameof(schedulerService));
            // The disposed check runs after the argument checks, so invalid arguments are reported
            // even on a disposed factory.
            AssertNotDisposed("Cannot create connector as this instance has been disposed.");

            // Create works only on a fully initialized factory. Both a factory that is still
            // Initializing and one left in Initializing by a failed initialization are rejected.
            if (stateMachine.State != UcmaConnectorFactoryState.Initialized)
            {
                // Reached both before InitializeAsync and while an InitializeAsync call is still
                // running or was left in Initializing.
                throw new InvalidOperationException("Cannot create connector as the factory has not been initialized.");
            }

            // All configuration checks run before anything is built, so a bad combination throws
            // before any queue is started.
            UcmaConnectorDependenciesHelper.AssertApplicationTypeValid(applicationType, collaborationPlatform.AuthenticationMode);
            // The per-connector modalities must fit within those enabled when the platform was
            // initialized.
            UcmaConnectorDependenciesHelper.AssertSupportedModalitiesValid(supportedModalities, supportedPlatformModalities);
            // Exchange photo setting depends on both the application type and the platform-wide
            // photo flag; the result also affects the Exchange requirement check and the photo
            // client choice below.
            bool isExchangeUserPhotoSettingEnabled = UcmaConnectorDependenciesHelper.IsSettingExchangeUserPhotoEnabled(applicationType, isPlatformSetUserPhotoEnabled);
            // The URL provider is checked against what this connector will need from Exchange:
            // history saving, photos and the modalities in use.
            UcmaConnectorDependenciesHelper.AssertExchangeConfigurationValid(
                endpointConnectionSettings.ExchangeServicesUrlProvider,
                applicationType,
                supportedModalities,
                isPrivateConversationHistorySavingEnabled,
                isExchangeUserPhotoSettingEnabled);
            // This factory stays null when Exchange services are not required. The coordinator
            // created from it then stays null too.
            IExchangeServicesCoordinatorFactory exchangeServicesCoordinatorFactory = null;
            // The same four inputs checked above decide whether an Exchange coordinator factory is
            // built for this connector.
            if (UcmaConnectorDependenciesHelper.AreExchangeServicesRequired(applicationType, supportedModalities, isPrivateConversationHistorySavingEnabled, isExchangeUserPhotoSettingEnabled))
            {
                // Timing and call counters for Exchange Web Services calls come from the shared
                // bundle, so all connectors add to the same figures.
                OperationMonitor exchangeOperationMonitor = new OperationMonitor(
                    new TimedOperationScopeFactory(new StopwatchFactory()), 
                    counterBundle.LastExchangeWebServiceCallTimeMillisecondsCounter,
                    counterBundle.AverageExchangeWebServiceCallTimeMillisecondsCounter,
                    counterBundle.AverageExchangeWebServiceCallTimeMillisecondsBaseCounter,
                    counterBundle.ExchangeWebServicesCallsCounter,
                    counterBundle.FailedExchangeWebServiceCallsCounter);
                // The factory binds the endpoint's Exchange URL provider to the monitor; the
                // coordinator itself is created further down once its clients exist.
                exchangeServicesCoordinatorFactory = new ExchangeServicesCoordinatorFactory(
                    endpointConnectionSettings.ExchangeServicesUrlProvider,
                    exchangeOperationMonitor);
            }
            // The file transfer repository is checked against the requested modalities before any
            // queue or manager is built.
            UcmaConnectorDependenciesHelper.AssertFileTransferConfigurationValid(supportedModalities, endpointConnectionSettings.FileTransferRepository);
            // This one buffer is shared by the group manager, history search, file manager,
            // preferences, remote presence, external metadata and the connector itself.
            DefaultAsyncOperationBuffer defaultAsyncOperationBuffer = new DefaultAsyncOperationBuffer();

            IEndpointCredentialSettingsResolutionStrategy endpointCredentialSettingsResolutionStrategy;
            // Only a Bot under a non-local platform resolves credentials remotely. Every other
            // combination resolves them locally.
            if (applicationType == ApplicationType.User)
            {
                // For ApplicationType.User, the platform's authentication mode decides: remote
                // credential resolution unless the mode is Local.
                endpointCredentialSettingsResolutionStrategy = collaborationPlatform.AuthenticationMode != AuthenticationMode.Local
                    ? (IEndpointCredentialSettingsResolutionStrategy)new RemotelyAuthenticatedEndpointCredentialsSettingsResolutionStrategy(sipAddressNormalizationStrategy)
                    : new LocallyAuthenticatedEndpointCredentialsSettingsResolutionStrategy(sipAddressNormalizationStrategy);
            }
            else
            {          
                // Every application type other than User resolves credentials locally, whatever
                // the platform's authentication mode.
                endpointCredentialSettingsResolutionStrategy = new LocallyAuthenticatedEndpointCredentialsSettingsResolutionStrategy(sipAddressNormalizationStrategy);
            }

            // Only the Application type gets an application endpoint. Bot and any other type get a
            // user endpoint.
            ILocalEndpointFactory<TLocalEndpoint, TGroupChatEndpoint> localEndpointFactory = applicationType == ApplicationType.Agent
                ? (ILocalEndpointFactory<TLocalEndpoint, TGroupChatEndpoint>)new ApplicationEndpointFactory<TLocalEndpoint, TGroupChatEndpoint>(collaborationPlatform, executionContext)
                : new UserEndpointFactory<TLocalEndpoint, TGroupChatEndpoint>(collaborationPlatform, executionContext);
            // The same resolver instances are passed to the session manager and every other
            // manager of this connector, so all of them reach the same endpoints.
            LocalEndpointResolver<TLocalEndpoint> localEndointResolver = new LocalEndpointResolver<TLocalEndpoint>();
            // The single group chat endpoint resolver is used by the server time helper, the
            // length limit manager, remote preferences and preference strategies.
            GroupChatEndpointResolver<TGroupChatEndpoint> groupChatEndpointResolver = new GroupChatEndpointResolver<TGroupChatEndpoint>();
            // The multi-endpoint resolver serves components that may work across several group
            // chat endpoints: group search, history search, files, pool affinity and outbound
            // formatting.
            MultiGroupChatEndpointResolver<TGroupChatEndpoint> multiGroupChatEndpointResolver =
                new MultiGroupChatEndpointResolver<TGroupChatEndpoint>();
            // Resolves the group pool affinity cache; the address resolver, group search,
            // preferences and the affinity manager all use this one instance.
            SimpleDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver = new SimpleDependencyResolver<IGroupPoolAffinityCache>();
            // Server time offsets are computed through the group chat endpoint resolver and the
            // caller's timestamp provider.
            ServerTimeOffsetHelper serverTimestampHelper = new ServerTimeOffsetHelper(groupChatEndpointResolver, timestampProvider);
            LocalUserIdResolver localUserIdResolver = new LocalUserIdResolver();
            LocalUserDisplayNameResolver localUserDisplayNameResolver = new LocalUserDisplayNameResolver();
            LocalUserEmailAddressResolver localUserEmailAddressResolver = new LocalUserEmailAddressResolver();
            // One Active Directory attribute provider serves email addresses, phone number
            // metadata, archivers and Active Directory photo download for this connector.
            ActiveDirectoryUserAttributeProvider localActiveDirectoryUserAttributeProvider = new ActiveDirectoryUserAttributeProvider(
                endpointConnectionSettings.ActiveDirectorySearcher, new PhoneNumberSanitizer());
            // Email address management combines the Active Directory attributes with the local
            // email address resolver.
            LocalUserEmailAddressManager localEmailAddressManager = new LocalUserEmailAddressManager(
                localActiveDirectoryUserAttributeProvider, localUserEmailAddressResolver);
            // Agent connectors reuse the factory's shared agent policy; every other type gets a
            // new policy limited to its own modalities.
            IPresencePublicationPolicy presencePublicationPolicy = applicationType != ApplicationType.Agent
                ? (IPresencePublicationPolicy)new UserPresencePublicationPolicy(supportedModalities)
                : agentPresencePublicationPolicy;
            IConversationArchiverTrashCan conversationArchiverTrashCan;
            // Saving depends on the application type and the platform modalities, not only on the
            // platform mode. The same check is repeated for the private and multiparty archiver
            // factories below.
            bool isPrivateConversationHistorySavingEnabledForApplicationType =
                UcmaConnectorDependenciesHelper.IsPrivateConversationHistorySavingEnabled(applicationType, supportedPlatformModalities,
                    isPrivateConversationHistorySavingEnabled);
            if (isPrivateConversationHistorySavingEnabledForApplicationType)
            {
                // The real trash can is handed to both history manager factories and to the
                // connector itself.
                conversationArchiverTrashCan = new ConversationArchiverTrashCan();
            }
            else
            {
                conversationArchiverTrashCan = new DisabledConversationArchiverTrashCan();
            }
            IInitialPresenceAutoPublicationStrategy initialPresenceAutoPublicationStrategy;
            // Without the People modality, no initial presence is auto-published, whatever the
            // application type.
            if (!supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                initialPresenceAutoPublicationStrategy = new DisabledInitialPresenceAutoPublicationStrategy();
            }
            else
            {
                // With InstantMessaging, Agent connectors get the agent strategy and every other
                // application type the general one.
                initialPresenceAutoPublicationStrategy = applicationType == ApplicationType.Agent
                    ? (IInitialPresenceAutoPublicationStrategy)new AgentInitialPresenceAutoPublicationStrategy()
                    : new InitialPresenceAutoPublicationStrategy();
            }
            // Starts empty; only the group chat session service can be added, so without GroupChat
            // the session manager receives an empty list.
            IEnumerable<IDependentService<TLocalEndpoint>> dependentServices = Enumerable.Empty<IDependentService<TLocalEndpoint>>();

            // The group chat modality and the group-chat-enabled settings type must match both
            // ways. Enabling one without the other throws ArgumentException.
            if (supportedModalities.HasFlag(SupportedModalities.GroupChat))
            {
                IGroupChatEnabledEndpointConnectionSettings groupChatEndpointConnectionSettings =
                    endpointConnectionSettings as IGroupChatEnabledEndpointConnectionSettings;
                // A GroupChat connector whose settings do not implement the group chat settings
                // interface is rejected before any endpoint address provider is chosen.
                if (groupChatEndpointConnectionSettings == null)
                {
                    throw new ArgumentException("The given endpoint connection settings must be a group chat endpoint"
                                         + " connection settings instance for the group chat modality to be enabled.");
                }

                IGroupChatEndpointAddressProvider groupChatEndpointAddressProvider;
                IGroupChatServerAddressSettings groupChatServerAddressSettings = groupChatEndpointConnectionSettings.GroupChatServerAddressSettings;
                // Auto-provisioned settings choose between the default pool and all pools
                // according to ConnectToAllGroupChatServers; both providers read addresses through
                // the local endpoint resolver.
                if (groupChatServerAddressSettings is AutoProvisionedGroupChatServerAddressSettings autoProvisionedGroupChatServerAddressSettings)
                {
                    groupChatEndpointAddressProvider = !autoProvisionedGroupChatServerAddressSettings.ConnectToAllGroupChatServers
                        ? (IGroupChatEndpointAddressProvider)new DefaultAutoProvisioningGroupChatEndpointAddressProvider(localEndointResolver)
                        : new AllPoolsAutoProvisioningGroupChatEndpointAddressProvider(localEndointResolver);
                }
                else if (groupChatServerAddressSettings is GroupChatServerAddressSettings nonProvisionedGroupChatServerAddressSettings)
                {
                    // The first lookup address serves as the primary and the whole list is kept.
                    // First throws InvalidOperationException if LookUpServerAddresses is empty.
                    groupChatEndpointAddressProvider =
                        new StaticGroupChatEndpointAddressProvider(
                            new GroupChatEndpointAddressBundle(
                                nonProvisionedGroupChatServerAddressSettings.LookUpServerAddresses.First(),
                                nonProvisionedGroupChatServerAddressSettings.LookUpServerAddresses));
                }
                else
                {
                    // Any other settings type, including a null GroupChatServerAddressSettings, is
                    // rejected here.
                    throw new ArgumentException($"The given given group chat server address settings '{groupChatEndpointConnectionSettings.GroupChatServerAddressSettings}' were not recognized");
                }

                // Whether group chat is enabled for the endpoint is decided from provisioning data
                // read through the local endpoint resolver.
                ProvisioningDataGroupChatEnabledPolicy groupChatEnabledPolicy
                    = new ProvisioningDataGroupChatEnabledPolicy(localEndointResolver);
                // The session service uses both group chat resolvers, the chosen address provider,
                // its own operation buffer and the active persistent chat endpoint counter.
                GroupChatSessionService<TLocalEndpoint, TGroupChatEndpoint> groupChatSessionService
                    = new GroupChatSessionService<TLocalEndpoint, TGroupChatEndpoint>(
                        groupChatEndpointResolver, multiGroupChatEndpointResolver, groupChatEndpointAddressProvider,
                        groupChatEnabledPolicy, new MaxLimitAsyncOperationBuffer(),  counterBundle.ActivePersistentChatEndpointsCounter);
                // Append returns a new sequence and leaves the old one unchanged, so the result
                // must be reassigned. ToList below fixes the set of services.
                dependentServices = dependentServices.Append(groupChatSessionService);
            }
            else if (endpointConnectionSettings is IGroupChatEnabledEndpointConnectionSettings)
            {
                // The reverse case: settings that implement the group chat interface are refused
                // when GroupChat is not requested.
                throw new ArgumentException("The given endpoint connection settings must be a non group chat endpoint"
                                     + " connection settings instance for the group chat modality to be disabled.");
            }

            // The session manager receives the dependent services as a list, so the sequence is
            // evaluated once here.
            FrontEndSessionManager<TLocalEndpoint, TGroupChatEndpoint> frontEndSessionManager =
                new FrontEndSessionManager<TLocalEndpoint, TGroupChatEndpoint>(
                    endpointCredentialSettingsResolutionStrategy, endpointConnectionSettings, localEndpointFactory,
                    localUserIdResolver, localEmailAddressManager, localUserDisplayNameResolver, localEndointResolver,
                    new MaxLimitAsyncOperationBuffer(), initialPresenceAutoPublicationStrategy, dependentServices.ToList());
            // When the settings supply no Exchange Web Services authentication strategy, a default
            // one is created.
            IExchangeWebServicesAuthenticationStrategy httpClientExchangeWebServicesAuthenticationStrategy = endpointConnectionSettings.ExchangeWebServicesAuthenticationStrategy
                                                                                                              ?? new ExchangeWebServicesAuthenticationStrategy();
            // Each connector wraps the shared Exchange HTTP client with its own authentication
            // strategy and a reader using the default buffer size.
            ExchangeHttpClient exchangeHttpClient = new ExchangeHttpClient(
                fileTransferExchangeHttpClient,
                httpClientExchangeWebServicesAuthenticationStrategy,
                new AsyncStreamReader());
            // The photo client is real only when Exchange photo setting is enabled for this
            // application type.
            IUserPhotoClient userPhotoClient =
                isExchangeUserPhotoSettingEnabled
                ? new UserPhotoClient(exchangeHttpClient)
                : (IUserPhotoClient)new DisabledUserPhotoClient();
            // The server version resolver shares the same Exchange HTTP client and goes only to
            // the coordinator.
            IExchangeServerVersionResolver exchangeServerVersionResolver = new ExchangeServerVersionResolver(
                exchangeHttpClient);
            // This is null when the check above found Exchange services not required. Archiving,
            // history loading, preferences and photo transfer all receive this value.
            IExchangeServicesCoordinator exchangeServicesCoordinator = exchangeServicesCoordinatorFactory?.Create(
                executionContext, httpClientExchangeWebServicesAuthenticationStrategy,
                localUserEmailAddressResolver, userPhotoClient, exchangeServerVersionResolver, exchangeHttpClient);
            // The augmenter combines the shared merger, an Active Directory phone number resolver
            // and an augmentability policy; the local and remote augmentation managers and the
            // batched metadata factory all use it.
            ActiveDirectoryPhoneNumbersUserMetadataResolver localUserMetadataResolver = new ActiveDirectoryPhoneNumbersUserMetadataResolver(localActiveDirectoryUserAttributeProvider);
            PhoneNumbersMetadataAugmentabilityPolicy localUserMetadataAugmentabilityPolicy = new PhoneNumbersMetadataAugmentabilityPolicy();
            UserMetadataAugmenter localUserMetadataAugmenter = new UserMetadataAugmenter(userMetadataMerger,
                localUserMetadataResolver, localUserMetadataAugmentabilityPolicy);
            // Local user metadata updates are raised on their own queue. It is started before it
            // is given to the augmentation manager.
            RaiseEventTaskQueue localEventTaskQueue = new RaiseEventTaskQueue(
                new ScheduledTaskQueue(new AsynchronousScheduledTaskQueuePolicy(swallowUnhandledExceptions,
                    (exception, task) => Logger.Error(
                        "An unhandled exception occurred on a user metadata event queue while running task '{0}'."
                        + " See the exception for details.", exception, task), executionContext)));
            localEventTaskQueue.Start();
            // The local and remote augmentation managers each get their own receival provider and
            // queue.
            EventReceivalProvider<IUserMetadataUpdate> localEventReceivalProvider = new EventReceivalProvider<IUserMetadataUpdate>();
            LocalUserMetadataAugmentationManager localUserMetadataAugmentationManager =
                new LocalUserMetadataAugmentationManager(
                    localUserMetadataAugmenter,
                    new StringCategoryAsyncOperationBuffer(),
                    new AugmentUserMetadataAsyncOperationFactory(),
                    localEventTaskQueue, localEventReceivalProvider);
            // Local presence updates pass through the extended metadata resolver and then the
            // local augmentation manager.
            ILocalPresenceObserver localPresenceObserver = new LocalPresenceObserver(
                localEndointResolver, extendedPresenceMetadataResolver, localUserMetadataAugmentationManager);
            // One timer factory serves both archiver factories and the preferred endpoint manager
            // of this connector.
            IScheduledTaskTimerFactory timerFactory = new ScheduledTaskTimerFactory();
            // Private and multiparty conversations are disabled by default. They are replaced only
            // when the People modality is supported, and multiparty also needs MultipartyChat.
            IPrivateConversationAggregateManager conversationAggregateManager = disabledPrivateConversationAggregateManager;
            IMultipartyConversationManager multipartyConversationManager = disabledMultipartyManager;
            // Call ids come from a GUID provider, and one instance is shared by the private and
            // multiparty conversation managers.
            CallIdProvider callIdProvider = new CallIdProvider(new GuidUniqueIdProvider());
            // Formatters, archivers, history loaders and conversation factories are built only for
            // the People modality. Without it, nothing in this block exists.
            if (supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                // Every instant messaging conversation runs its tasks under this policy, which
                // follows the swallow flag and logs each task failure with the task.
                AsynchronousScheduledTaskQueuePolicy instantMessagingConversationTaskQueuePolicy =
                    new AsynchronousScheduledTaskQueuePolicy(swallowUnhandledExceptions,
                        (exception, task) => Logger.Error(
                            "An unhandled exception occurred on an instant messaging"
                            + " conversation queue while running task '{0}'."
                            + " See the exception for details.", exception, task), executionContext);
                // One mapper converts emoji for the RTF, HTML and toast formatters below.
                EmojiToEmoticonMapper emojiToEmoticonMapper = new EmojiToEmoticonMapper();
                // Saved history is XML whose message data are RTF built from six part converters;
                // the HTML and preview formatters below produce the other forms.
                ConversationToXmlFormatter conversationToXmlFormatter = new ConversationToXmlFormatter(
                    new MessageContentToMessageDataFormatter<string>(new MessageContentToRtfFormatter(
                        EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IMessagePart, IRtfMessagePart>>(
                            new GroupLinkMessagePartToRtfHyperlinkMessagePartConverter(),
                            new HyperlinkMessagePartToRtfHyperlinkMessagePartConverter(),
                            new PlainTextMessagePartToRtfTextMessagePartConverter(),
                            new DownloadLinkMessagePartToRtfTextMessagePartConverter(),
                            new UserLinkMessagePartToRtfHyperlinkMessagePartConverter(),
                            new EmojiMessagePartToRtfTextMessagePartConverter(emojiToEmoticonMapper)),
                        new GuidUniqueIdProvider())), new InstantMessageIdSequencePropertiesProvider());
                ConversationToHtmlFormatter conversationToHtmlFormatter = new ConversationToHtmlFormatter(
                    new MessageContentToHtmlFormatter(
                        EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IMessagePart, XNode>>(
                            new HyperlinkMessagePartToHtmlHyperlinkConverter(),
                            new PlainTextMessagePartToHtmlTextConverter(),
                            new GroupLinkMessagePartToHtmlHyperlinkConverter(),
                            new DownloadLinkMessagePartToHtmlTextConverter(),
                            new UserLinkMessagePartToHtmlHyperlinkConverter(),
                            new EmojiMessagePartToHtmlTextConverter(emojiToEmoticonMapper))));
                PreviewConversationFormatter previewConversationFormatter = new PreviewConversationFormatter(
                    new MessageContentToToastTextFormatter(new StringMessageBuilderFactory(),
                        EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IMessagePart, string>>(
                            new GroupLinkMessagePartToToastTextConverter(),
                            new HyperlinkMessagePartToToastTextConverter(),
                            new PlainTextMessagePartToTextConverter(),
                            new DownloadLinkMessagePartToTextConverter(),
                            new UserLinkMessagePartToToastTextConverter(),
                            new EmojiMessagePartToTextConverter(emojiToEmoticonMapper))));
                // Archive and load operations each get their own timing, count and failure
                // counters from the shared bundle.
                OperationMonitor historyArchiveOperationMonitor = new OperationMonitor(
                    new TimedOperationScopeFactory(new StopwatchFactory()), 
                    counterBundle.LastConversationHistoryArchiveOperationTimeMillisecondsCounter,
                    counterBundle.AverageConversationHistoryArchiveOperationTimeMillisecondsCounter,
                    counterBundle.AverageConversationHistoryArchiveOperationTimeMillisecondsBaseCounter, 
                    counterBundle.ConversationHistoryArchiveOperationsCounter,
                    counterBundle.FailedConversationHistoryArchiveOperationsCounter);
                OperationMonitor historyLoadOperationMonitor = new OperationMonitor(
                    new TimedOperationScopeFactory(new StopwatchFactory()), 
                    counterBundle.LastConversationHistoryLoadTimeMillisecondsCounter,
                    counterBundle.AverageConversationHistoryLoadTimeMillisecondsCounter,
                    counterBundle.AverageConversationHistoryLoadTimeMillisecondsBaseCounter, 
                    counterBundle.ConversationHistoryLoadOperationsCounter,
                    counterBundle.FailedConversationHistoryLoadOperationsCounter);
                // The disabled archiver is used unless saving is enabled for this application type
                // and the platform modalities. The real one saves at the configured interval, 5
                // minutes by default.
                IPrivateConversationArchiverFactory privateConversationArchiverFactory =
                    !UcmaConnectorDependenciesHelper.IsPrivateConversationHistorySavingEnabled(applicationType, supportedPlatformModalities,
                        isPrivateConversationHistorySavingEnabled)
                        ? (IPrivateConversationArchiverFactory)new DisabledPrivateConversationArchiverFactory()
                        : new PrivateConversationArchiverFactory(
                            exchangeServicesCoordinator, localUserEmailAddressResolver, localActiveDirectoryUserAttributeProvider,
                            instantMessagingConversationSavingInterval, timerFactory,
                            localUserIdResolver, localUserDisplayNameResolver, conversationToXmlFormatter,
                            conversationToHtmlFormatter, previewConversationFormatter, counterBundle,
                            historyArchiveOperationMonitor);
                // The reader parses recent conversation items and is used only by the real history
                // loader factory.
                ConversationItemXmlRecentConversationReader conversationHistoryParser =
                    new ConversationItemXmlRecentConversationReader();
                // Loading needs both the saving flag and the loading flag, passed together with
                // the application type and modalities.
                IPrivateConversationHistoryLoaderFactory privateConversationHistoryLoaderFactory =
                    !UcmaConnectorDependenciesHelper.IsPrivateConversationHistoryLoadingEnabled(applicationType, supportedPlatformModalities,
                        isPrivateConversationHistorySavingEnabled, isPrivateConversationHistoryLoadingEnabled)
                        ? (IPrivateConversationHistoryLoaderFactory)new DisabledPrivateConversationHistoryLoaderFactory()
                        : new PrivateConversationHistoryLoaderFactory(exchangeServicesCoordinator,
                            inboundInstantMessagingMessageFormatterStrategy, conversationHistoryParser,
                            timestampProvider, counterBundle);
                // Loader, archiver, trash can and load monitor combine here; the same trash can
                // also goes to the multiparty history factory and the connector.
                PrivateConversationHistoryManagerFactory privateConversationHistoryManagerFactory
                    = new PrivateConversationHistoryManagerFactory(privateConversationHistoryLoaderFactory,
                        privateConversationArchiverFactory, conversationArchiverTrashCan,
                        historyLoadOperationMonitor, counterBundle);
                ComposingStateAsyncOperationFactory composingStateAsyncOperationFactory = new ComposingStateAsyncOperationFactory(counterBundle);
                // Turns uploaded-file message parts into download link parts that carry a file
                // size description.
                ConditionalMessageContentTransformer uploadedFileMessageTransformer = new ConditionalMessageContentTransformer(
                    EnumerableUtilities.ToEnumerable<IMessagePartConverter<IMessagePart, IMessagePart>>(
                        new UploadedFileToDownloadLinkMessagePartConverter(fileSizeBytesToDescriptionGenerator)));
                UploadFileAsyncOperationFactory uploadAsyncOperationFactory = new UploadFileAsyncOperationFactory(new GuidUniqueIdProvider());
                // File transfer calls parse messages with a quoted-printable helper and serialize
                // them; the same call factory goes to the aggregate manager.
                ManagedFileTransferCallFactory managedFileTransferCallFactory = new ManagedFileTransferCallFactory(new FileTransferMessageParser(new QuotedPrintableHelper()), new FileTransferMessageSerializer());
                MessageContentAlertTransformer messageContentAlertTransformer = new MessageContentAlertTransformer();
                // The application type reaches this factory only as the Agent flag.
                IPrivateInstantMessagingConversationFactory privateConversationFactory = new PrivateInstantMessagingConversationFactory(
                    timestampProvider, counterBundle, applicationType == ApplicationType.Agent, instantMessagingConversationTaskQueuePolicy,
                    new ComposingStateStrategyFactory(counterBundle), inboundInstantMessagingMessageFormatterStrategy,
                    outboundInstantMessagingMessageGenerationStrategy, localUserIdResolver,
                    privateConversationHistoryManagerFactory, new ConversationIdUtilities(new ConversationIndexUtilities(timestampProvider)),
                    composingStateAsyncOperationFactory, fileSizeBytesToDescriptionGenerator,
                    uploadedFileMessageTransformer, uploadAsyncOperationFactory, managedFileTransferCallFactory, new RelayingAudioCallFactory(), messageContentAlertTransformer);

                // Chosen per connector by the PrivateFileTransfer flag; the aggregate manager
                // below receives it either way.
                IFileTransferCacheProvider fileTransferCacheProvider;
                // Each connector with file transfer gets a new unique id. That id names both its
                // cache and its access manager, so caches of different connectors stay apart.
                if (supportedModalities.HasFlag(SupportedModalities.PrivateFileTransfer))
                {
                    string endpointUniqueId = uniqueIdProvider.GetNewUniqueId();
                    ScopeBasedAccessManager accessManager = 
                        new ScopeBasedAccessManager(new AccessScopeFactory(new GuidUniqueIdProvider()), $"[Private File Transfer Cache Access Manager: EndpointID='{endpointUniqueId}']");
                    fileTransferCacheProvider = new EnabledFileTransferCacheProvider(
                        endpointUniqueId, uniqueIdProvider,
                        endpointConnectionSettings.FileTransferRepository,
                        accessManager);
                }
                else
                {
                    // Without file transfer, all connectors share the single disabled cache
                    // instance.
                    fileTransferCacheProvider = DisabledFileTransferCacheProvider.Instance;
                }
                // The aggregate manager is built for every InstantMessaging connector, with or
                // without file transfer; without it, the disabled cache provider is used.
                conversationAggregateManager = new PrivateConversationAggregateManager(
                    privateConversationFactory, outboundTextMessageFormatter, instantMessageLengthLimitManager,
                    localEndointResolver, fileTransferCacheProvider, managedFileTransferCallFactory, callIdProvider, supportedModalities);

                if (supportedModalities.HasFlag(SupportedModalities.Multiparty))
                {
                    // The platform flag decides between automatic conference setup and manual
                    // configuration.
                    IConferenceInitializationStrategy conferenceInitializationStrategy = collaborationPlatform.IsMultipartyChatAutomaticConfigurationSupported
                        ? (IConferenceInitializationStrategy)new AutomaticConferenceInitializationStrategy(localEndointResolver)
                        : new ManualConfigurationConferenceInitializationStrategy(localEndointResolver);
                    // Multiparty history reuses the same saving check, interval, formatters and
                    // archive monitor as private conversations, and shares the trash can.
                    IMultipartyConversationHistoryManagerFactory multipartyConversationHistoryManagerFactory =
                        new MultipartyConversationHistoryManagerFactory(
                            !UcmaConnectorDependenciesHelper.IsPrivateConversationHistorySavingEnabled(applicationType, supportedPlatformModalities,
                                isPrivateConversationHistorySavingEnabled)
                            ? (IMultipartyConversationArchiverFactory)new DisabledMultipartyConversationArchiverFactory()
                            : new MultipartyConversationArchiverFactory(
                                exchangeServicesCoordinator,
                                localUserEmailAddressResolver, localActiveDirectoryUserAttributeProvider,
                                instantMessagingConversationSavingInterval, timerFactory,
                                localUserIdResolver, localUserDisplayNameResolver, conversationToXmlFormatter,
                                conversationToHtmlFormatter, previewConversationFormatter, counterBundle,
                                historyArchiveOperationMonitor),
                            conversationArchiverTrashCan, counterBundle);
                    // Copies the multiparty counters out of the shared bundle into one object
                    // passed to the composing factories and the conversation factory.
                    MultipartyPerformanceCounterBundle multipartyPerformanceCounterBundle
                        = new MultipartyPerformanceCounterBundle
                        {
                            LocalMultipartyEscalationsCounter = counterBundle.LocalMultipartyEscalationsCounter,
                            LocalMultipartyComposingStateChangesCounter = counterBundle.LocalMultipartyComposingStateChangesCounter,
                            MultipartyConversationsCounter = counterBundle.MultipartyConversationsCounter,
                            MultipartyCreationsCounter = counterBundle.MultipartyCreationsCounter,
                            MultipartyInvitationJoinsCounter = counterBundle.MultipartyInvitationJoinsCounter,
                            MultipartyInvitationsReceivedCounter = counterBundle.MultipartyInvitationsReceivedCounter,
                            MultipartyJoinsCounter = counterBundle.MultipartyJoinsCounter,
                            MultipartyInvitationsSentCounter = counterBundle.MultipartyInvitationsSentCounter,
                            MultipartyLeavesCounter = counterBundle.MultipartyLeavesCounter,
                            MultipartyMessagesReceivedCounter = counterBundle.MultipartyMessagesReceivedCounter,
                            MultipartyMessagesSentCounter = counterBundle.MultipartyMessagesSentCounter,
                            RemoteMultipartyEscalationsCounter = counterBundle.RemoteMultipartyEscalationsCounter,
                            RemoteMultipartyComposingStateChangesCounter = counterBundle.RemoteMultipartyComposingStateChangesCounter,
                            RemoteMultipartyJoinsCounter = counterBundle.RemoteMultipartyJoinsCounter,
                            RemoteMultipartyLeavesCounter = counterBundle.RemoteMultipartyLeavesCounter,
                        };
                    // Multiparty audio support follows the connector's MultipartyAudio flag, both
                    // here and in the manager below.
                    IMultipartyConversationFactory multipartyConversationFactory
                        = new MultipartyConversationFactory(multipartyInvitationAsyncOperationFactory,
                            timestampProvider, inboundInstantMessagingMessageFormatterStrategy,
                            outboundMultipartyMessageFormatter, conferenceInitializationStrategy,
                            new MultipartyChatNotifyComposingAsyncOperationFactory(multipartyPerformanceCounterBundle),
                            new MultipartyChatComposingStateStrategyFactory(true, multipartyPerformanceCounterBundle), localUserIdResolver,
                            multipartyConversationHistoryManagerFactory, collaborationPlatform.SipUriParser,
                            multipartyPerformanceCounterBundle, supportedModalities.HasFlag(SupportedModalities.MultipartyAudio));
                    // The multiparty manager also receives the private conversation aggregate
                    // manager built above and a new GUID provider.
                    multipartyConversationManager = new MultipartyConversationManager(multipartyConversationFactory, outboundTextMessageFormatter,
                        instantMessageLengthLimitManager, localEndointResolver, new GuidUniqueIdProvider(), conversationAggregateManager, callIdProvider, supportedModalities.HasFlag(SupportedModalities.MultipartyAudio));
                }
            }
            IUserSearchManager userSearchManager;
            // User search needs both the People modality and an Active Directory searcher. If
            // either is missing, it is disabled.
            if (supportedModalities.HasFlag(SupportedModalities.InstantMessaging)
                && endpointConnectionSettings.ActiveDirectorySearcher != null)
            {
                // Active Directory searches run through their own operation buffer, separate from
                // the user search manager's buffer.
                IUserSearcher activeDirectoryUserSearcher = new ActiveDirectoryUserSearcher(
                    new ActiveDirectoryUserSearchAsyncOperationFactory(new LdapSearchFilterFormatter(),
                        endpointConnectionSettings.ActiveDirectorySearcher),
                    new MaxLimitAsyncOperationBuffer());
                IUserSearcher inferredSipUriUserSearcher = new InferredSipAddressUserSearcher();
                // The criteria provider and both searchers go into one search operation factory.
                UserSearchCriteriaProvider userSearchCriteriaProvider = new UserSearchCriteriaProvider();
                // The inferred SIP address searcher is listed before the Active Directory
                // searcher.
                IEnumerable<IUserSearcher> userSearchers = EnumerableUtilities.CreateEnumerable(inferredSipUriUserSearcher, activeDirectoryUserSearcher);
                SearchUsersAsyncOperationFactory searchUsersAsyncOperationFactory = new SearchUsersAsyncOperationFactory(
                    userSearchCriteriaProvider, userSearchers);
                userSearchManager = new UserSearchManager(new MaxLimitAsyncOperationBuffer(),
                    searchUsersAsyncOperationFactory);
            }
            else
            {
                userSearchManager = new DisabledUserSearchManager();
            }

            // Group ordering ids come from one provider shared by the group manager, history
            // search conversion, preferences and the connector.
            OrderingIdProvider groupOrderingIdProvider = new OrderingIdProvider();
            IGroupManager groupManager;
            IGroupSearchManager groupSearchManager;
            IGroupHistorySearchManager groupHistorySearchManager;
            IMessageLengthLimitManager modalityMessageLengthLimitManager;
            IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver;
            // Group managers, search, history search, the length limit and pool affinity
            // resolution exist only with GroupChat. Otherwise the disabled instances are used, and
            // they are shared by every connector this factory creates.
            if (supportedModalities.HasFlag(SupportedModalities.GroupChat))
            {
                // Outbound group formats are resolved per group chat endpoint from the platform's
                // formatted message factory and the group formatter factory.
                OutboundMessageFormatterResolver<TGroupChatEndpoint> outboundMessageFormatterResolver = new OutboundMessageFormatterResolver<TGroupChatEndpoint>(
                    multiGroupChatEndpointResolver, collaborationPlatform.FormattedOutboundChatMessageFactory,
                    groupMessageFormatterFactory);
                // The group chat length limit is derived from the group chat endpoint and its
                // outbound formatter.
                modalityMessageLengthLimitManager = new GroupChatBasedMessageLengthLimitManager(groupChatEndpointResolver, outboundMessageFormatterResolver);
                // Pool addresses are resolved through the affinity cache and the group chat
                // endpoints, with its own default buffer.
                groupPoolAffinityAddressResolver = new GroupPoolAffinityAddressResolver(
                    groupPoolAffinityCacheResolver, multiGroupChatEndpointResolver,
                    new ResolveGroupPoolAddressAsyncOperationFactory(), new DefaultAsyncOperationBuffer());
                // The group manager reuses the connector-wide buffer, ordering provider, pool
                // affinity resolver and server time helper.
                groupManager = new GroupManager(groupSessionFactory, localUserIdResolver,
                    counterBundle, new EventReceivalProvider<ReceivedMessageEventData>(), defaultAsyncOperationBuffer,
                    serverTimestampHelper, outboundMessageFormatterResolver, modalityMessageLengthLimitManager, groupOrderingIdProvider,
                    multiGroupChatEndpointResolver, groupPoolAffinityAddressResolver);
                SearchGroupsAsyncOperationFactory searchGroupsAsyncOperationFactory = new SearchGroupsAsyncOperationFactory(multiGroupChatEndpointResolver,
                    groupPoolAffinityCacheResolver, counterBundle.GroupSearchesCounter);
                groupSearchManager = new GroupSearchManager(
                    new DefaultAsyncOperationBuffer(), searchGroupsAsyncOperationFactory);
                // History search results are converted with the inbound group formatters, server
                // time offsets and the ordering provider.
                HistorySearchTypeConverter historySearchTypeConverter = new HistorySearchTypeConverter(
                    inboundGroupMessageFormatterFactory, serverTimestampHelper, groupOrderingIdProvider, timestampProvider);
                SearchGroupHistoryAsyncOperationFactory searchGroupHistoryAsyncOperationFactory =
                    new SearchGroupHistoryAsyncOperationFactory(counterBundle.HistorySearchesCounter,
                        groupPoolAffinityAddressResolver, multiGroupChatEndpointResolver, historySearchTypeConverter);
                // History search validates options with the factory's shared validator before
                // running operations.
                groupHistorySearchManager = new GroupHistorySearchManager(historySearchOptionsValidator,
                    defaultAsyncOperationBuffer, searchGroupHistoryAsyncOperationFactory);
            }
            else
            {
                groupManager = disabledGroupManager;
                groupSearchManager = disabledGroupSearchManager;
                groupHistorySearchManager = disabledGroupHistorySearchManager;
                modalityMessageLengthLimitManager = disabledModalityMessageLengthLimitManager;
                groupPoolAffinityAddressResolver = disabledGroupPoolAffinityAddressResolver;
            }

            // Concurrent user metadata queries are capped at maxConcurrentUserInfoQueries, 3 by
            // default.
            BatchedGetUserMetadataAsyncOperationFactory batchedGetUserMetadataAsyncOperationFactory = new BatchedGetUserMetadataAsyncOperationFactory(
                new GetUserMetadataAsyncOperationFactory(userMetadataMerger, localUserMetadataAugmenter),
                new MaxLimitAsyncOperationBuffer(maxConcurrentUserInfoQueries));
            // The query strategy reads metadata through the local endpoint and the extended
            // metadata resolver.
            IUserMetadataQueryStrategy userMetadataQueryStrategy = new UserMetadataQueryStrategy(localEndointResolver,
                extendedPresenceMetadataResolver);
            IPresenceSubscriptionManager presenceSubscriptionManager = new PresenceSubscriptionManager(
                localEndointResolver, extendedPresenceMetadataResolver);
            // External metadata uses its own subscription manager instance, separate from the one
            // created just above.
            ExternalUserMetadataProvider externalUserMetadataProvider = new ExternalUserMetadataProvider(
                new PresenceSubscriptionManager(localEndointResolver, extendedPresenceMetadataResolver),
                defaultAsyncOperationBuffer,
                new GetExternalUsersMetadataAsyncOperationFactory());
            // Remote metadata updates get a queue separate from the local one, and it is also
            // started before use.
            RaiseEventTaskQueue remoteEventTaskQueue = new RaiseEventTaskQueue(
                new ScheduledTaskQueue(new AsynchronousScheduledTaskQueuePolicy(swallowUnhandledExceptions,
                    (exception, task) => Logger.Error(
                        "An unhandled exception occurred on a user metadata event queue while running task '{0}'."
                        + " See the exception for details.", exception, task), executionContext)));
            remoteEventTaskQueue.Start();
            // A separate receival provider keeps remote metadata updates apart from local ones.
            EventReceivalProvider<IUserMetadataUpdate> remoteEventReceivalProvider = new EventReceivalProvider<IUserMetadataUpdate>();
            RemoteSubscribedUserMetadataAugmentationManager remoteUserMetadataAugmentationManager =
                new RemoteSubscribedUserMetadataAugmentationManager(
                    localUserMetadataAugmenter,
                    new StringCategoryAsyncOperationBuffer(),
                    new AugmentUserMetadataAsyncOperationFactory(),
                    remoteEventTaskQueue, remoteEventReceivalProvider);
            // userInfoQueriesBatchSize is 20 by default. With that size, 100 users split into 5
            // batches of 20.
            RemotePresenceManager remotePresenceManager = new RemotePresenceManager(
                defaultAsyncOperationBuffer, externalUserMetadataProvider,
                userMetadataQueryStrategy, presenceSubscriptionManager,
                batchedGetUserMetadataAsyncOperationFactory, remoteUserMetadataAugmentationManager, counterBundle, userInfoQueriesBatchSize);
            // Presence categories use the platform's instance id generator and category factory,
            // with TimestampProvider.Instance as the clock.
            PresenceCategoryGenerator presenceCategoryGenerator = new PresenceCategoryGenerator(
                presenceCategoryFactory, collaborationPlatform.InstanceIdGenerator,
                collaborationPlatform.PresenceCategoryFactory, TimestampProvider.Instance);
            // One observer instance is shared by the local presence manager, the preferred
            // endpoint manager, the preferences bundle and the connector.
            ILocalPresenceCategoryObserver localPresenceCategoryObserver
                = new LocalPresenceCategoryObserver(localEndointResolver);
            // The buffer is limited to one, so only one local presence operation runs at a time.
            ILocalPresenceManager localPresenceManager = new LocalPresenceManager(supportedModalities,
                new MaxLimitAsyncOperationBuffer(1), clientDeviceType,
                localEndointResolver, localPresenceCategoryObserver, presencePublicationPolicy, presenceCategoryGenerator);
            // The setting decides whether calls arriving while away are declined or closed. Both
            // strategies act on the conversation aggregate manager, which may be the disabled one.
            IAwayStateConversationHandlingStrategy awayStateConversationHandlingStrategy = isDeclineIncomingCallsWhileAwayEnabled
                ? (IAwayStateConversationHandlingStrategy)new CallDecliningAwayStateConversationHandlingStrategy(conversationAggregateManager)
                : new CallClosingAwayStateConversationHandlingStrategy(conversationAggregateManager);
            // The preferred endpoint manager is active only for a Bot with the People modality,
            // using the configured idle and away delays.
            IPreferredEndpointManager preferredEndpointManager = applicationType != ApplicationType.User || !supportedModalities.HasFlag(SupportedModalities.InstantMessaging)
                ? disabledPreferredEndpointManager
                : (IPreferredEndpointManager)new PreferredEndpointManager(localEndointResolver, localPresenceCategoryObserver, servicesPresenceCategoryValueAggregator, localPresenceManager, awayStateConversationHandlingStrategy,
                    timestampProvider, timerFactory, idleStateTransitionDelay, awayStateTransitionDelay);
            // Subscriber notifications are disabled without People and for the Application type.
            ISubscriberNotificationManager subscriberNotificationManager = !supportedModalities.HasFlag(SupportedModalities.InstantMessaging) || applicationType == ApplicationType.Agent
                ? disabledSubscriberNotificationManager
                : (ISubscriberNotificationManager)new SubscriberNotificationManager(localEndointResolver);

            // Each connector gets its own stream factory, which the file transfer client uses
            // together with the counter bundle.
            PerformanceCounterStreamFactory streamFactory = new PerformanceCounterStreamFactory();
            // File transfer operations combine the shared HTTP client, the platform's file service
            // client factory and the size description generator.
            FileTransferAsyncOperationFactory fileTransferAsyncOperationFactory = new FileTransferAsyncOperationFactory(
                new FileTransferClient(fileTransferHttpClient, new AsyncStreamReader(), counterBundle, streamFactory), collaborationPlatform.FileServiceClientFactory, fileSizeBytesToDescriptionGenerator);
            // Files are reached through the group chat endpoints and the pool affinity resolver,
            // which is the disabled one without GroupChat.
            FileManager<TGroupChatEndpoint> fileManager = new FileManager<TGroupChatEndpoint>(
                multiGroupChatEndpointResolver, fileTransferAsyncOperationFactory, defaultAsyncOperationBuffer,
                groupPoolAffinityAddressResolver);
            // The repository uses the shared compressor, the counter bundle and the group chat
            // endpoint resolver.
            RemotePreferencesRepository remotePreferencesRepository =
                new RemotePreferencesRepository(preferencesCompressor, counterBundle, groupChatEndpointResolver);
            // Names the four presence categories that hold room settings, room updates, filters
            // and invitations.
            PresenceCategoriesProperties presenceCategoriesProperties = 
                new PresenceCategoriesProperties(PresenceCategories.RoomSettings, PresenceCategories.RoomUpdates, PresenceCategories.Filters, PresenceCategories.Invitations);
            IPreferencesManager preferencesManager;
            // Only the Bot type gets real preferences management. Its operations use
            // PreferredAsyncOperationTimeout as read at this moment, 30 seconds unless changed.
            if (applicationType == ApplicationType.User)
            {
                ExtendedPreferencesStrategyBundleProvider extendedPreferencesStrategyBundleProvider = new ExtendedPreferencesStrategyBundleProvider(
                    new SequenceIdManager(),
                    endpointConnectionSettings.LocalPreferencesRepository,
                    remotePreferencesRepository,
                    presenceCategoriesProperties,
                    supportedModalities,
                    supportedPreferences,
                    defaultAsyncOperationBuffer,
                    localEndointResolver, groupChatEndpointResolver, multiGroupChatEndpointResolver, 
                    groupPoolAffinityAddressResolver, groupPoolAffinityCacheResolver, localPresenceCategoryObserver, uniqueIdProvider,
                    groupOrderingIdProvider,
                    exchangeServicesCoordinator,
                    groupPresenceCategoryParser,
                    groupUpdateCategoryParser,
                    groupPreferenceConverter,
                    groupPresenceCategoryFactory,
                    groupUpdatePresenceCategoryFactory,
                    filterPresenceCategoryParser,
                    filterPreferenceConverter,
                    filterPresenceCategoryFactory,
                    invitationCategoryParser,
                    invitationPresenceCategoryFactory,
                    new InvitationSettingFactory(timestampProvider),
                    collaborationPlatform.InstanceIdGenerator,
                    PreferredAsyncOperationTimeout);
                // The manager uses three operation buffers of different kinds plus the strategy
                // bundle.
                preferencesManager = new PreferencesManager(new BitFlagAsyncOperationBuffer(),
                    new MaxLimitAsyncOperationBuffer(), new StringCategoryAsyncOperationBuffer(), extendedPreferencesStrategyBundleProvider);
            }
            else
            {
                preferencesManager = disabledPreferencesManager;
            }

            // Unlike the two metadata queues, this connector event queue is not started here. It
            // is handed to the connector unstarted.
            RaiseEventTaskQueue eventTaskQueue = new RaiseEventTaskQueue(
                new ScheduledTaskQueue(new AsynchronousScheduledTaskQueuePolicy(swallowUnhandledExceptions,
                    (exception, task) => Logger.Error(
                        "An unhandled exception occurred on a connector event queue while running task '{0}'."
                        + " See the exception for details.", exception, task), executionContext)));
            // Message length limits combine the group chat manager, or its disabled counterpart,
            // with the instant message manager.
            CompositeMessageLengthLimitManager compositeMessageLengthLimitManager = new CompositeMessageLengthLimitManager(
                modalityMessageLengthLimitManager, instantMessageLengthLimitManager);
            // Photo ids are serialized by a new instance per connector, unlike the shared message
            // and file id serializers.
            PhotoIdSerializer photoIdSerializer = new PhotoIdSerializer();
            IUserPhotoTransferManager personalUserPhotoTransferManager;
            // Photo transfer is enabled only for the Bot type. It can download from a URI, Active
            // Directory or Exchange.
            if (applicationType == ApplicationType.User)
            {
                // Photo downloads by URI share the factory's file transfer HTTP client.
                UriUserPhotoDownloader uriUserPhotoDownloader = new UriUserPhotoDownloader(fileTransferHttpClient);
                ActiveDirectoryUserPhotoDownloader activeDirectoryUserPhotoDownloader =
                    new ActiveDirectoryUserPhotoDownloader(localActiveDirectoryUserAttributeProvider, new ImageFormatDetector());
                // For Exchange Online, photos go through the client that applies the Exchange
                // authentication strategy. Otherwise the plain Exchange HTTP client is used
                // directly.
                ExchangeUserPhotoDownloader exchangeUserPhotoDownloader =
                    new ExchangeUserPhotoDownloader(endpointConnectionSettings.IsExchangeOnlineEnabled ? exchangeHttpClient : fileTransferExchangeHttpClient);
                // The download strategy holds the URI, Active Directory and Exchange downloaders
                // together.
                UserPhotoDownloadStrategy userPhotoDownloadStrategy = new UserPhotoDownloadStrategy(uriUserPhotoDownloader,
                    activeDirectoryUserPhotoDownloader, exchangeUserPhotoDownloader);
                // The manager publishes through the connector's presence category generator and is
                // told whether Exchange photo setting is enabled.
                personalUserPhotoTransferManager = new UserPhotoTransferManager(localEndointResolver, userPhotoDownloadStrategy,
                    exchangeServicesCoordinator, new GuidUniqueIdProvider(), presenceCategoryGenerator, new MaxLimitAsyncOperationBuffer(), isExchangeUserPhotoSettingEnabled);
            }
            else
            {
                personalUserPhotoTransferManager = new DisabledUserPhotoTransferManager();
            }
            // ICE server tokens are refreshed through the caller's scheduler service.
            IceServersTokenRefresher iceServersTokenRefresher = new IceServersTokenRefresher(localEndointResolver, new IceServersTokenFactory(),
                schedulerService);
            IGroupPoolAffinityManager groupPoolAffinityManager;
            if (supportedModalities.HasFlag(SupportedModalities.GroupChat))
            {
                // Only GroupChat connectors use the factory-wide affinity cache provider.
                groupPoolAffinityManager = new GroupPoolAffinityManager(multiGroupChatEndpointResolver, groupPoolAffinityCacheProvider, groupPoolAffinityCacheResolver);
            }
            else
            {
                groupPoolAffinityManager = disabledGroupPoolAffinityManager;
            }

            // Per-connector objects are new on every call. The serializers, disabled managers,
            // HTTP clients and counter bundle are shared with every connector this factory
            // creates.
            return new UcmaConnector<TLocalEndpoint, TGroupChatEndpoint>(
                frontEndSessionManager, compositeMessageLengthLimitManager, conversationAggregateManager,
                groupManager, remotePresenceManager, localPresenceManager, localPresenceCategoryObserver,
                localPresenceObserver, preferredEndpointManager, subscriberNotificationManager,
                userSearchManager, localEndointResolver, groupChatEndpointResolver, multiGroupChatEndpointResolver, localUserIdResolver,
                serverTimestampHelper, groupSearchManager, fileManager, preferencesManager, groupHistorySearchManager,
                multipartyConversationManager, eventTaskQueue, defaultAsyncOperationBuffer,
                supportedModalities, filterIdHelper, messageIdSerializer, groupOrderingIdProvider, conversationArchiverTrashCan, fileIdSerializer,
                photoIdSerializer, personalUserPhotoTransferManager,
                iceServersTokenRefresher, groupPoolAffinityManager);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Forwards to the virtual overload so derived factories can add their own cleanup.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            // Dispose(true) releases everything here, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only explicit disposal does any work. The transition guard makes repeated calls no-ops,
        /// because Disposed cannot move to Disposed. The platform is shut down first, before the
        /// monitor and clients it may use are released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A false argument returns before the state changes, so the factory keeps its state.
            if (!disposing)
            {
                return;
            }

            // This returns early on a second Dispose, since no transition leaves Disposed.
            if (!stateMachine.Transition(UcmaConnectorFactoryState.Disposed))
            {
                return;
            }

            // The platform is null when Dispose runs before InitializeAsync assigned it. Wait
            // blocks the caller until shutdown ends, and a failure surfaces wrapped in an
            // AggregateException.
            collaborationPlatform?.ShutdownAsync().Wait();
            // Released after the platform it observes has shut down.
            realTimeConnectionManagerMonitor?.Dispose();
            // The authentication manager comes from the initialization settings. It is disposed
            // together with the factory, so it must not be shared beyond its lifetime.
            authenticationManager?.Dispose();
            // The clients are released even if the factory was never initialized, since the
            // constructor created them.
            fileTransferHttpClient.Dispose();
            fileTransferExchangeHttpClient.Dispose();
            // The counter bundle comes from the constructor but is disposed here. The caller must
            // not use it after this factory is disposed.
            counterBundle.Dispose();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// The handler logs the exception and returns true for every exception, whatever its type.
        /// </summary>
        private static bool LogAndSwallowUnhandledException(Exception exception)
        {
            // Logs only; nothing is rethrown from this handler.
            Logger.Error("An unhandled exception has occurred in the platform thread pool.", exception);
            return true;
        }

        /// <summary>
        /// This rejects calls only in the Disposed state. Other states are checked by the caller.
        /// </summary>
        private void AssertNotDisposed(string message)
        {
            // The message must be non-empty; each caller in this class passes a fixed message.
            AssertionHelper.NotNullOrEmpty(message, nameof(message));

            // Every state other than Disposed passes, including Initializing.
            if (stateMachine.State == UcmaConnectorFactoryState.Disposed)
            {
                throw new ObjectDisposedException("UCMA Connector Factory", message);
            }
        }

        #endregion
    }
}
