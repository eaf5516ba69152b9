/*
 * Builds the set of preference load/save strategies for a client session, choosing each one from
 * the supported modality and preference flags held by the base class. The constructor only stores
 * the presence-category parsers, factories, resolvers and timeout. CreatePreferencesStrategyBundle
 * wires them into caches, providers and strategies each time it is called. A client with messaging
 * but no group chat gets mostly disabled strategies. Every other flag combination gets a full
 * bundle in which each preference kind is real only when its preference flag is set. The dock
 * merging strategy is handed the same group, filter and contact strategies that the bundle itself
 * exposes.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Infrastructure.Exchange.Runtime;
    using CaldaVex.Core.Ucma.Contacts;
    using CaldaVex.Core.Ucma.GroupMessaging;
    using CaldaVex.Core.Ucma.Presence;
    using CaldaVex.Core.Ucma.Preferences.Contacts;
    using CaldaVex.Core.Ucma.Preferences.Database;
    using CaldaVex.Core.Ucma.Preferences.Database.Labels;
    using CaldaVex.Core.Ucma.Preferences.Database.V28;
    using CaldaVex.Core.Ucma.Preferences.Invitations;
    using CaldaVex.Core.Ucma.Preferences.Filters;
    using CaldaVex.Core.Ucma.Preferences.Groups;
    using CaldaVex.Core.Ucma.Session;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
    using SupportedModalities = CaldaVex.Core.Collaboration.Connectors.SupportedModalities;
    using SupportedPreferences = CaldaVex.Core.Collaboration.Connectors.SupportedPreferences;
    using TimeSpan = System.TimeSpan;

    /// <summary>
    /// The base class holds the repositories, resolvers, buffers, id providers and supported flags
    /// that this class reads through base members such as SupportedModalities, AsyncOperationBuffer
    /// and LocalEndpointResolver; this class adds the presence-category caches and the contact
    /// services on top of them.
    /// </summary>
    internal sealed class ExtendedPreferencesStrategyBundleProvider : AbstractPreferencesStrategyBundleProvider
    {
        /// <summary>
        /// Static, so one instance is shared by every provider and every bundle; it is given to
        /// both the dock structure provider and the custom preferences provider, so both build
        /// their labels through the same object.
        /// </summary>
        private static readonly ICustomPreferencesLabelFactory CustomPreferencesLabelFactory =
            new CustomPreferencesLabelFactory();

        /// <summary>
        /// One JSON serialization strategy, built over the KnownTypes.Types list, serves both the
        /// dock reader and the dock writer, so both sides serialize against the same type list.
        /// </summary>
        private static readonly ISerializationStrategy DockSerializationStrategy =
            new JsonSerializationStrategy(KnownTypes.Types);

        /// <summary>
        /// The reader and writer for the V28 dock structure format are static, so anything they
        /// hold is shared by all sessions that any provider instance creates.
        /// </summary>
        private static readonly IReader<ICustomPreferencesLabel, IDockStructureDso> DockStructureReader =
            new V28DockStructureReader(DockSerializationStrategy);

        private static readonly IWriter<ICustomPreferencesLabel, IDockStructureDso> DockStructureWriter =
            new V28DockStructureWriter(DockSerializationStrategy);

        /// <summary>
        /// Supplies the category name and container id for each of the invitation, group, group
        /// update and filter presence caches built in CreatePreferencesStrategyBundle.
        /// </summary>
        private readonly IPresenceCategoriesProperties presenceCategoriesProperties;
        /// <summary>
        /// This resolver and the two pool affinity fields below are not used by this class itself;
        /// they are passed straight through to the group provider.
        /// </summary>
        private readonly IEndpointResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver;
        private readonly IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver;
        private readonly IDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver;
        /// <summary>
        /// Handed to RemoteContactServices, both in the reduced contact strategy and in the full
        /// one.
        /// </summary>
        private readonly IExchangeServicesCoordinator exchangeServicesCoordinator;
        /// <summary>
        /// Every PresenceCategoryCache built here, for invitations, groups, group updates and
        /// filters, uses this one observer.
        /// </summary>
        private readonly ILocalPresenceCategoryObserver localPresenceCategoryObserver;
        /// <summary>
        /// Parsers and factories come in pairs per setting type, and each pair goes only into the
        /// PresenceCategoryCache for the matching category.
        /// </summary>
        private readonly IPresenceCategoryParser<IGroupSetting> groupCategoryParser;
        private readonly IPresenceCategoryParser<IGroupUpdateSetting> groupUpdateCategoryParser;
        private readonly IGroupPreferenceConverter groupPreferenceConverter;
        private readonly IPresenceCategoryFactory<IGroupSetting> groupPresenceCategoryFactory;
        private readonly IPresenceCategoryFactory<IGroupUpdateSetting> groupUpdatePresenceCategoryFactory;
        private readonly IPresenceCategoryParser<IFilterSetting> filterPresenceCategoryParser;
        private readonly IPresenceCategoryFactory<IFilterSetting> filterPresenceCategoryFactory;
        private readonly IPresenceCategoryParser<IGroupInvitationSetting> invitationCategoryParser;
        private readonly IPresenceCategoryFactory<IGroupInvitationSetting> invitationPresenceCategoryFactory;
        /// <summary>
        /// Passed to the invitation provider alongside the invitation cache.
        /// </summary>
        private readonly IInvitationSettingFactory invitationSettingFactory;
        /// <summary>
        /// Not used directly: each provider gets its own
        /// PreferencesPresenceCategoryInstanceIdGenerator, which wraps this generator together with
        /// the bundle's resource id.
        /// </summary>
        private readonly IWrappedInstanceIdGenerator instanceIdGenerator;
        /// <summary>
        /// Given to the async operation factory of each setting cache, so invitation, group, group
        /// update and filter cache operations all share this one timeout value.
        /// </summary>
        private readonly TimeSpan asyncOperationTimeout;
      
        /// <summary>
        /// Passes the repositories, buffers, resolvers, id providers and filter converter to the
        /// base along with a constant false flag, and keeps the rest for later. Nothing is built
        /// here; the stored dependencies only take effect once CreatePreferencesStrategyBundle
        /// runs.
        /// </summary>
        public ExtendedPreferencesStrategyBundleProvider(
            ISequenceIdManager sequenceIdManager,
            ILocalPreferencesRepository localPreferencesRepository,
            IRemotePreferencesRepository remotePreferencesRepository,
            IPresenceCategoriesProperties presenceCategoriesProperties,
            SupportedModalities supportedModalities,
            SupportedPreferences supportedPreferences,
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver,
            IGroupChatEndpointResolver<IWrappedGroupChatEndpoint> groupChatEndpointResolver,
            IEndpointResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver,
            IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver,
            IDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver,
            ILocalPresenceCategoryObserver localPresenceCategoryObserver,
            IUniqueIdProvider uniqueIdProvider,
            IOrderingIdProvider orderingIdProvider,
            IExchangeServicesCoordinator exchangeServicesCoordinator,
            IPresenceCategoryParser<IGroupSetting> groupCategoryParser,
            IPresenceCategoryParser<IGroupUpdateSetting> groupUpdateCategoryParser,
            IGroupPreferenceConverter groupPreferenceConverter,
            IPresenceCategoryFactory<IGroupSetting> groupPresenceCategoryFactory,
            IPresenceCategoryFactory<IGroupUpdateSetting> groupUpdatePresenceCategoryFactory,
            IPresenceCategoryParser<IFilterSetting> filterPresenceCategoryParser,
            IFilterPreferenceConverter filterPreferenceConverter,
            IPresenceCategoryFactory<IFilterSetting> filterPresenceCategoryFactory,
            IPresenceCategoryParser<IGroupInvitationSetting> invitationCategoryParser,
            IPresenceCategoryFactory<IGroupInvitationSetting> invitationPresenceCategoryFactory,
            IInvitationSettingFactory invitationSettingFactory,
            IWrappedInstanceIdGenerator instanceIdGenerator,
            TimeSpan asyncOperationTimeout)
            : base(
                sequenceIdManager,
                localPreferencesRepository,
                remotePreferencesRepository,
                supportedModalities,
                supportedPreferences,
                asyncOperationBuffer,
                localEndpointResolver,
                groupChatEndpointResolver,
                uniqueIdProvider,
                orderingIdProvider,
                filterPreferenceConverter,
                false)
        {
            // These checks run before any field of this class is assigned.
            AssertionHelper.NotNull(presenceCategoriesProperties, "presenceCategoriesProperties");
            AssertionHelper.NotNull(groupChatEndpointCollectionResolver, "groupChatEndpointCollectionResolver");
            AssertionHelper.NotNull(groupPoolAffinityAddressResolver, "groupPoolAffinityAddressResolver");
            AssertionHelper.NotNull(groupPoolAffinityCacheResolver, "groupPoolAffinityCacheResolver");
            AssertionHelper.NotNull(localPresenceCategoryObserver, "localPresenceCategoryObserver");
            AssertionHelper.NotNull(groupCategoryParser, "groupCategoryParser");
            AssertionHelper.NotNull(groupUpdateCategoryParser, "groupUpdateCategoryParser");
            AssertionHelper.NotNull(groupPreferenceConverter, "groupPreferenceConverter");
            AssertionHelper.NotNull(groupPresenceCategoryFactory, "groupPresenceCategoryFactory");
            AssertionHelper.NotNull(groupUpdatePresenceCategoryFactory, "groupUpdatePresenceCategoryFactory");
            AssertionHelper.NotNull(filterPresenceCategoryParser, "filterPresenceCategoryParser");
            AssertionHelper.NotNull(filterPresenceCategoryFactory, "filterPresenceCategoryFactory");
            AssertionHelper.NotNull(invitationCategoryParser, "invitationCategoryParser");
            AssertionHelper.NotNull(invitationPresenceCategoryFactory, "invitationPresenceCategoryFactory");
            AssertionHelper.NotNull(instanceIdGenerator, "instanceIdGenerator");
            // The same supportedModalities value later decides between the reduced bundle and the
            // full bundle in CreatePreferencesStrategyBundle.
            CollaborationAssertionHelper.ValidModalities(supportedModalities);

            this.presenceCategoriesProperties = presenceCategoriesProperties;
            this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
            this.groupPoolAffinityAddressResolver = groupPoolAffinityAddressResolver;
            this.groupPoolAffinityCacheResolver = groupPoolAffinityCacheResolver;
            this.exchangeServicesCoordinator = exchangeServicesCoordinator;
            this.localPresenceCategoryObserver = localPresenceCategoryObserver;
            this.groupCategoryParser = groupCategoryParser;
            this.groupUpdateCategoryParser = groupUpdateCategoryParser;
            this.groupPreferenceConverter = groupPreferenceConverter;
            this.groupPresenceCategoryFactory = groupPresenceCategoryFactory;
            this.groupUpdatePresenceCategoryFactory = groupUpdatePresenceCategoryFactory;
            this.filterPresenceCategoryParser = filterPresenceCategoryParser;
            this.filterPresenceCategoryFactory = filterPresenceCategoryFactory;
            this.invitationCategoryParser = invitationCategoryParser;
            this.invitationPresenceCategoryFactory = invitationPresenceCategoryFactory;
            this.invitationSettingFactory = invitationSettingFactory;
            this.instanceIdGenerator = instanceIdGenerator;
            this.asyncOperationTimeout = asyncOperationTimeout;
        }

        /// <summary>
        /// Builds a new object graph on every call, including new caches, event providers, id
        /// generators and a new resource id, so no cache or event provider is reused between calls.
        /// Only the static label factory, serializer, reader and writer are reused.
        /// </summary>
        protected override IPreferencesStrategyBundle CreatePreferencesStrategyBundle()
        {
            // A client with messaging but no group chat takes a reduced bundle: contacts may be real,
            // everything else is disabled. Any client that supports group chat goes on to the full
            // bundle below.
            if (SupportedModalities.HasFlag(SupportedModalities.InstantMessaging) &&
                !SupportedModalities.HasFlag(SupportedModalities.GroupChat))
            {
                // The reduced branch is taken only for the exact pair of messaging set and group
                // chat clear; a client with neither flag also falls through to the full bundle.
                // The cast of LocalEndpointResolver.Dependency to IWrappedUserEndpoint is
                // evaluated only when Contacts is set, and it throws InvalidCastException if the
                // endpoint is another type. The interface cast on the disabled arm gives both arms
                // of the conditional a common type.
                IContactPreferencesLoadSaveStrategy reducedContactPreferencesLoadSaveStrategy =
                    SupportedPreferences.HasFlag(SupportedPreferences.Contacts)
                        ? new ContactPreferencesLoadSaveStrategy(
                            new UcsContactPreferencesProvider(
                                new RemoteContactServices(
                                    exchangeServicesCoordinator,
                                    AsyncOperationBuffer),
                                new ContactGroupServicesContactPreferencesProvider(
                                    LocalEndpointResolver,
                                    AsyncOperationBuffer,
                                    new EventReceivalProvider<string>()),
                                ((IWrappedUserEndpoint)LocalEndpointResolver.Dependency).ContactGroupServices,
                                new EventReceivalProvider<string>()))
                        : (IContactPreferencesLoadSaveStrategy)DisabledContactPreferencesLoadSaveStrategy;

                // The same contact strategy instance is used twice here: directly in the bundle,
                // and inside the dock merging strategy. There it is paired with the
                // group-chat-disabled dock structure and with the disabled group and filter
                // strategies.
                return new PreferencesStrategyBundle(
                    invitationPreferencesStrategy: DisabledInvitationPreferencesLoadSaveStrategy,
                    groupPreferencesStrategy: DisabledGroupPreferencesLoadSaveStrategy,
                    contactPreferencesStrategy: reducedContactPreferencesLoadSaveStrategy,
                    preferencesMergingStrategy: new DockMergingStrategy(
                        SupportedPreferences,
                        GroupChatDisabledDockStructureLoadSaveStrategy,
                        DisabledGroupPreferencesLoadSaveStrategy,
                        DisabledFilterPreferencesLoadSaveStrategy,
                        reducedContactPreferencesLoadSaveStrategy),
                    filterPreferencesStrategy: DisabledFilterPreferencesLoadSaveStrategy,
                    customPreferencesStrategy: DisabledCustomPreferencesStrategy);
            }

            // A fresh GUID string is created on each call. It is shared by the invitation, group
            // and filter instance id generators below, so all three generators of one bundle are
            // built from the same resource id, while a later bundle gets a different one.
            string uniqueResourceId = System.Guid.NewGuid().ToString();

            // PresenceCategoryCache binds to the invitation category's name and container on the
            // local endpoint, using the invitation parser and factory.
            // PresenceCategorySettingCache wraps it with string keys under the invitation cache
            // policy. That cache gets two new event providers, one for added or updated instances
            // and one for removed ones, and these are not shared with any other cache.
            // GroupChatEndpointResolver comes from the base.
            IInvitationPreferencesLoadSaveStrategy invitationPreferencesLoadSaveStrategy =
                SupportedPreferences.HasFlag(SupportedPreferences.Invitations)
                    ? new InvitationPreferencesLoadSaveStrategy(
                        new PresenceCategoryInvitationPreferencesProvider(
                            new PresenceCategorySettingCache<string, IGroupInvitationSetting>(
                                new InvitationPresenceCategorySettingCachePolicy(),
                                new PresenceCategoryCache<IGroupInvitationSetting>(
                                    LocalEndpointResolver,
                                    localPresenceCategoryObserver,
                                    presenceCategoriesProperties.InvitationCategory.CategoryName,
                                    presenceCategoriesProperties.InvitationCategory.ContainerId,
                                    invitationCategoryParser,
                                    invitationPresenceCategoryFactory),
                                AsyncOperationBuffer,
                                cachedInstanceAddedOrUpdatedEventReceivalProvider: new EventReceivalProvider<IGroupInvitationSetting>(),
                                cachedInstanceRemovedEventReceivalProvider: new EventReceivalProvider<IGroupInvitationSetting>(),
                                presenceCategorySettingCacheAsyncOperationFactory: 
                                    new PresenceCategorySettingCacheAsyncOperationFactory<string, IGroupInvitationSetting>(asyncOperationTimeout)),
                            invitationSettingFactory,
                            GroupChatEndpointResolver,
                            new PreferencesPresenceCategoryInstanceIdGenerator(instanceIdGenerator, uniqueResourceId)))
                    : (IInvitationPreferencesLoadSaveStrategy)DisabledInvitationPreferencesLoadSaveStrategy;

            // Groups need two presence categories, group settings and group updates. Each has its
            // own cache, policy, parser, factory and event providers. The provider also receives
            // the group converter, the base MessageOrderingIdProvider and the group chat endpoint
            // collection and pool affinity resolvers. Its id generator is a separate instance from
            // the invitation and filter ones, but it wraps the same generator and resource id.
            IGroupPreferencesLoadSaveStrategy groupPreferencesLoadSaveStrategy =
                SupportedPreferences.HasFlag(SupportedPreferences.Groups)
                    ? new GroupPreferencesLoadSaveStrategy(
                        new PresenceCategoryGroupProvider(
                            new PresenceCategorySettingCache<string, IGroupSetting>(
                                new GroupSettingPresenceCategorySettingCachePolicy(),
                                new PresenceCategoryCache<IGroupSetting>(
                                    LocalEndpointResolver,
                                    localPresenceCategoryObserver,
                                    presenceCategoriesProperties.GroupSettingPresenceCategory.CategoryName,
                                    presenceCategoriesProperties.GroupSettingPresenceCategory.ContainerId,
                                    groupCategoryParser,
                                    groupPresenceCategoryFactory),
                                AsyncOperationBuffer,
                                cachedInstanceAddedOrUpdatedEventReceivalProvider: new EventReceivalProvider<IGroupSetting>(),
                                cachedInstanceRemovedEventReceivalProvider: new EventReceivalProvider<IGroupSetting>(),
                                presenceCategorySettingCacheAsyncOperationFactory:
                                    new PresenceCategorySettingCacheAsyncOperationFactory<string, IGroupSetting>(asyncOperationTimeout)),
                            new PresenceCategorySettingCache<string, IGroupUpdateSetting>(
                                new GroupUpdatePresenceCategorySettingCachePolicy(),
                                new PresenceCategoryCache<IGroupUpdateSetting>(
                                    LocalEndpointResolver,
                                    localPresenceCategoryObserver,
                                    presenceCategoriesProperties.GroupUpdateSettingCategory.CategoryName,
                                    presenceCategoriesProperties.GroupUpdateSettingCategory.ContainerId,
                                    groupUpdateCategoryParser,
                                    groupUpdatePresenceCategoryFactory),
                                AsyncOperationBuffer,
                                cachedInstanceAddedOrUpdatedEventReceivalProvider: new EventReceivalProvider<IGroupUpdateSetting>(),
                                cachedInstanceRemovedEventReceivalProvider: new EventReceivalProvider<IGroupUpdateSetting>(),
                                presenceCategorySettingCacheAsyncOperationFactory:
                                    new PresenceCategorySettingCacheAsyncOperationFactory<string, IGroupUpdateSetting>(asyncOperationTimeout)),
                            groupPreferenceConverter,
                            new PreferencesPresenceCategoryInstanceIdGenerator(instanceIdGenerator, uniqueResourceId),
                            MessageOrderingIdProvider,
                            groupChatEndpointCollectionResolver,
                            groupPoolAffinityAddressResolver,
                            groupPoolAffinityCacheResolver))
                    : (IGroupPreferencesLoadSaveStrategy)DisabledGroupPreferencesLoadSaveStrategy;

            // This is built the same way as the reduced contact strategy, but this branch runs
            // only when the full bundle is chosen, so each call builds at most one contact
            // strategy. The same cast on LocalEndpointResolver.Dependency applies, and it is
            // evaluated only when Contacts is set.
            IContactPreferencesLoadSaveStrategy contactPreferencesLoadSaveStrategy =
                SupportedPreferences.HasFlag(SupportedPreferences.Contacts)
                    ? new ContactPreferencesLoadSaveStrategy(
                        new UcsContactPreferencesProvider(
                            new RemoteContactServices(
                                exchangeServicesCoordinator,
                                AsyncOperationBuffer),
                            new ContactGroupServicesContactPreferencesProvider(
                                LocalEndpointResolver,
                                AsyncOperationBuffer,
                                new EventReceivalProvider<string>()),
                            ((IWrappedUserEndpoint)LocalEndpointResolver.Dependency).ContactGroupServices,
                            new EventReceivalProvider<string>()))
                    : (IContactPreferencesLoadSaveStrategy)DisabledContactPreferencesLoadSaveStrategy;

            // Filters follow the invitation pattern, using the filter category, parser and
            // factory. The converter is the base FilterPreferenceConverter, which is the one
            // passed to the base constructor.
            IFilterPreferencesLoadSaveStrategy filterPreferencesLoadSaveStrategy =
                SupportedPreferences.HasFlag(SupportedPreferences.Filters)
                    ? new FilterPreferencesLoadSaveStrategy(
                        new PresenceCategoryFilterProvider(
                            new PresenceCategorySettingCache<string, IFilterSetting>(
                                new FilterPresenceCategorySettingCachePolicy(),
                                new PresenceCategoryCache<IFilterSetting>(
                                    LocalEndpointResolver,
                                    localPresenceCategoryObserver,
                                    presenceCategoriesProperties.FilterCategory.CategoryName,
                                    presenceCategoriesProperties.FilterCategory.ContainerId,
                                    filterPresenceCategoryParser,
                                    filterPresenceCategoryFactory),
                                AsyncOperationBuffer,
                                cachedInstanceAddedOrUpdatedEventReceivalProvider: new EventReceivalProvider<IFilterSetting>(),
                                cachedInstanceRemovedEventReceivalProvider: new EventReceivalProvider<IFilterSetting>(),
                                presenceCategorySettingCacheAsyncOperationFactory:
                                    new PresenceCategorySettingCacheAsyncOperationFactory<string, IFilterSetting>(asyncOperationTimeout)),
                            FilterPreferenceConverter,
                            new PreferencesPresenceCategoryInstanceIdGenerator(instanceIdGenerator, uniqueResourceId)))
                    : (IFilterPreferencesLoadSaveStrategy)DisabledFilterPreferencesLoadSaveStrategy;

            // The dock structure is read and written as a label in the remote repository, through
            // the static V28 reader and writer. DockMergingStrategy then combines it with the
            // group, filter and contact strategies built above. Those are the same instances that
            // go into the bundle, so a kind disabled by its flag is disabled in both places.
            var dockStructureLoadSaveStrategy = new DockMergingStrategy(
                SupportedPreferences,
                new DockStructureLoadSaveStrategy(
                    new PreferencesLabelDockStructureProvider(
                        new CustomPreferencesLabelRepositoryStrategyFactory(
                            RemotePreferencesRepository,
                            SequenceIdManager),
                        CustomPreferencesLabelFactory,
                        DockStructureReader,
                        DockStructureWriter)),
                groupPreferencesLoadSaveStrategy,
                filterPreferencesLoadSaveStrategy,
                contactPreferencesLoadSaveStrategy);

            // This strategy spans both the local and the remote repository and is given
            // LocalRepositoryEndpointId. It gets its own new MaxLimitAsyncOperationBuffer rather
            // than the shared AsyncOperationBuffer that the setting caches use.
            var customDictionaryLabelRepositoryStrategy = new CustomPreferencesDictionaryLabelRepositoryStrategy(
                LocalPreferencesRepository,
                RemotePreferencesRepository,
                SequenceIdManager,
                LocalRepositoryEndpointId,
                new MaxLimitAsyncOperationBuffer());

            // A second CustomPreferencesLabelRepositoryStrategyFactory is created here instead of
            // reusing the dock one. Both are built from the same remote repository and sequence id
            // manager, and both providers share the static label factory.
            var customPreferencesLoadSaveStrategy = new CustomPreferencesLoadSaveStrategy(
                new PreferencesLabelCustomPreferencesProvider(
                    CustomPreferencesLabelFactory,
                    new CustomPreferencesLabelRepositoryStrategyFactory(
                        RemotePreferencesRepository,
                        SequenceIdManager),
                    customDictionaryLabelRepositoryStrategy));

            // The arguments here are positional and must follow the constructor's order:
            // invitation, group, contact, merging, filter, custom. This is the order the named
            // arguments of the reduced branch show. The dock merging strategy fills the merging
            // slot.
            return new PreferencesStrategyBundle(
                invitationPreferencesLoadSaveStrategy,
                groupPreferencesLoadSaveStrategy,
                contactPreferencesLoadSaveStrategy,
                dockStructureLoadSaveStrategy,
                filterPreferencesLoadSaveStrategy,
                customPreferencesLoadSaveStrategy);
        }
    }
}
