/*
 * Builds a private instant-messaging conversation aggregate for one remote user each time it is
 * asked. Collaborators are injected once, validated and stored by the constructor, which also
 * creates three helpers that every conversation from this factory then shares.
 * CreateInstantMessagingConversation adds per-conversation objects: id providers, a state provider
 * with its own event queue, a display name resolver and a history manager. It passes these,
 * together with the stored dependencies, into a new PrivateConversationAggregate. Several per-call
 * objects go to more than one consumer, so those consumers share the same counters and resolver.
 */
namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Scheduling.Tasks;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Conversations.Archiving;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Every field is readonly, so nothing the factory holds changes after construction, and each
    /// call returns a newly built aggregate.
    /// </summary>
    internal sealed class PrivateInstantMessagingConversationFactory : IPrivateInstantMessagingConversationFactory
    {

        #region Constructors & Destructor

        /// <summary>
        /// Each reference parameter is checked with AssertionHelper.NotNull before any field is
        /// assigned; autoAcceptAllIncomingCalls is a value type, so it has no check and is passed
        /// unchanged to every aggregate.
        /// </summary>
        public PrivateInstantMessagingConversationFactory(ITimestampProvider timestampProvider, PerformanceCounterBundle counterBundle, Boolean autoAcceptAllIncomingCalls, IScheduledTaskQueuePolicy scheduledTaskQueuePolicy, IComposingStateStrategyFactory composingStateStrategyFactory, IMessageFormatterStrategy<String, IMessageContent> inboundMessageFormatterStrategy, IOutboundMessageGenerationStrategy outboundMessageGenerationStrategy, IDependencyResolver<String> localUserIdDependencyResolver, IPrivateConversationHistoryManagerFactory privateConversationHistoryManagerFactory, IConversationIdUtilities conversationIdUtilities, IComposingStateAsyncOperationFactory composingStateAsyncOperationFactory, IFileSizeDescriptionGenerator fileSizeDescriptionGenerator, IMessageContentTransformer messageContentTransformer, IUploadFileAsyncOperationFactory uploadFileAsyncOperationFactory, IManagedFileTransferCallFactory managedFileTransferCallFactory, IRelayingAudioCallFactory relayingAudioCallFactory, IMesageContentAlertTransformer mesageContentAlertTransformer)
        {
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            AssertionHelper.NotNull(scheduledTaskQueuePolicy, "scheduledTaskQueuePolicy");
            AssertionHelper.NotNull(composingStateStrategyFactory, "composingStateStrategyFactory");
            AssertionHelper.NotNull(inboundMessageFormatterStrategy, "inboundMessageFormatterStrategy");
            AssertionHelper.NotNull(outboundMessageGenerationStrategy, "outboundMessageGenerationStrategy");
            AssertionHelper.NotNull(localUserIdDependencyResolver, "localUserIdDependencyResolver");
            AssertionHelper.NotNull(privateConversationHistoryManagerFactory, "privateConversationHistoryManagerFactory");
            AssertionHelper.NotNull(conversationIdUtilities, "conversationIdUtilities");
            AssertionHelper.NotNull(composingStateAsyncOperationFactory, "composingStateAsyncOperationFactory");
            AssertionHelper.NotNull(fileSizeDescriptionGenerator, "fileSizeDescriptionGenerator");
            AssertionHelper.NotNull(messageContentTransformer, "messageContentTransformer");
            AssertionHelper.NotNull(uploadFileAsyncOperationFactory, "uploadFileAsyncOperationFactory");
            AssertionHelper.NotNull(managedFileTransferCallFactory, "managedFileTransferCallFactory");
            AssertionHelper.NotNull(relayingAudioCallFactory, "relayingAudioCallFactory");
            AssertionHelper.NotNull(mesageContentAlertTransformer, "mesageContentAlertTransformer");

            this.timestampProvider = timestampProvider;
            this.counterBundle = counterBundle;
            this.autoAcceptAllIncomingCalls = autoAcceptAllIncomingCalls;
            this.scheduledTaskQueuePolicy = scheduledTaskQueuePolicy;
            this.composingStateStrategyFactory = composingStateStrategyFactory;
            this.inboundMessageFormatterStrategy = inboundMessageFormatterStrategy;
            this.outboundMessageGenerationStrategy = outboundMessageGenerationStrategy;
            this.localUserIdDependencyResolver = localUserIdDependencyResolver;
            this.privateConversationHistoryManagerFactory = privateConversationHistoryManagerFactory;
            this.conversationIdUtilities = conversationIdUtilities;
            this.composingStateAsyncOperationFactory = composingStateAsyncOperationFactory;
            this.fileSizeDescriptionGenerator = fileSizeDescriptionGenerator;
            this.messageContentTransformer = messageContentTransformer;
            this.uploadFileAsyncOperationFactory = uploadFileAsyncOperationFactory;
            this.managedFileTransferCallFactory = managedFileTransferCallFactory;
            this.relayingAudioCallFactory = relayingAudioCallFactory;
            this.mesageContentAlertTransformer = mesageContentAlertTransformer;

            // These three helpers are created here rather than injected, and the same instances go
            // into every conversation this factory builds; uniqueIdProvider reaches both the state
            // provider and the aggregate.
            uniqueIdProvider = new GuidUniqueIdProvider();
            fileTransferRejecter = new FileTransferRejecter();
            descendingTimestampComparer = new DescendingTimestampComparer();
        }

        #endregion
        #region Methods

        /// <summary>
        /// remoteUri, localEndpoint and fileTransferCache must be non-null; nothing is cached
        /// between calls, so two calls with the same remoteUri give two independent aggregates.
        /// </summary>
        public IPrivateConversationAggregate CreateInstantMessagingConversation(String remoteUri, IWrappedLocalEndpoint localEndpoint, IFileTransferCache fileTransferCache)
        {
            AssertionHelper.NotNull(remoteUri, "remoteUri");
            AssertionHelper.NotNull(localEndpoint, "localEndpoint");
            AssertionHelper.NotNull(fileTransferCache, "fileTransferCache");

            // orderingIdProvider and messageSequenceIdProvider are each passed to both the state
            // provider and the aggregate, so the two objects of one conversation draw ids from the
            // same providers.
            OrderingIdProvider orderingIdProvider = new OrderingIdProvider();
            MessageSequenceIdProvider messageSequenceIdProvider = new MessageSequenceIdProvider();
            // A second, separate OrderingIdProvider is given only to the state provider, as its
            // last argument, so its sequence stays apart from orderingIdProvider.
            OrderingIdProvider conversationAggregateMessageOrderingIdProvider = new OrderingIdProvider();
            // Each conversation gets its own RaiseEventTaskQueue over a new ScheduledTaskQueue
            // built from the shared policy; only the policy object is common to all conversations,
            // not the queue.
            PrivateConversationAggregateStateProvider privateConversationAggregateStateProvider = new PrivateConversationAggregateStateProvider(remoteUri, descendingTimestampComparer, new RaiseEventTaskQueue(new ScheduledTaskQueue(scheduledTaskQueuePolicy)), timestampProvider, orderingIdProvider, messageSequenceIdProvider, uniqueIdProvider, conversationIdUtilities, managedFileTransferCallFactory, relayingAudioCallFactory, conversationAggregateMessageOrderingIdProvider);
            // The same resolver instance is handed to the history manager below and to the
            // aggregate, so both of them use one resolver object.
            RemoteUserDisplayNameResolver remoteUserDisplayNameResolver = new RemoteUserDisplayNameResolver();
            // The history manager is created per conversation from the injected factory, keyed by
            // the same remoteUri given to the state provider.
            IPrivateConversationHistoryManager conversationHistoryManager = privateConversationHistoryManagerFactory.CreatePrivateConversationHistoryManager(remoteUri, remoteUserDisplayNameResolver);
            // The two MaxLimitAsyncOperationBuffer arguments are separate instances, and the
            // composing state strategy is created from the state provider built above, so that
            // provider must exist before this call.
            return new PrivateConversationAggregate(privateConversationAggregateStateProvider, localEndpoint, new MaxLimitAsyncOperationBuffer(), new MaxLimitAsyncOperationBuffer(), fileTransferRejecter, timestampProvider, messageSequenceIdProvider, composingStateStrategyFactory.CreateComposingStateStrategy(privateConversationAggregateStateProvider), counterBundle, autoAcceptAllIncomingCalls, orderingIdProvider, inboundMessageFormatterStrategy, outboundMessageGenerationStrategy, localUserIdDependencyResolver, remoteUserDisplayNameResolver, conversationHistoryManager, uniqueIdProvider, composingStateAsyncOperationFactory, fileTransferCache, fileSizeDescriptionGenerator, messageContentTransformer, uploadFileAsyncOperationFactory, mesageContentAlertTransformer);
        }
        #endregion
        #region Instance Fields

        /// <summary>
        /// Shared by every conversation: passed both to the aggregate and, through the constructor
        /// call above, to each state provider.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;
        /// <summary>
        /// Created in the constructor, not injected, and reused by every aggregate.
        /// </summary>
        private readonly IFileTransferRejecter fileTransferRejecter;
        /// <summary>
        /// Created in the constructor and given to every state provider as its comparer for
        /// TimestampUcmaConversationSortingKey values.
        /// </summary>
        private readonly IComparer<TimestampUcmaConversationSortingKey> descendingTimestampComparer;
        private readonly PerformanceCounterBundle counterBundle;
        /// <summary>
        /// Stored as given and forwarded unchanged to each aggregate.
        /// </summary>
        private readonly Boolean autoAcceptAllIncomingCalls;
        /// <summary>
        /// Never used directly; each conversation wraps it in a fresh ScheduledTaskQueue.
        /// </summary>
        private readonly IScheduledTaskQueuePolicy scheduledTaskQueuePolicy;
        /// <summary>
        /// Asked once per conversation for a composing state strategy bound to that conversation's
        /// state provider.
        /// </summary>
        private readonly IComposingStateStrategyFactory composingStateStrategyFactory;
        private readonly IMessageFormatterStrategy<String, IMessageContent> inboundMessageFormatterStrategy;
        private readonly IOutboundMessageGenerationStrategy outboundMessageGenerationStrategy;
        private readonly IDependencyResolver<String> localUserIdDependencyResolver;
        /// <summary>
        /// Called once per conversation to produce that conversation's history manager.
        /// </summary>
        private readonly IPrivateConversationHistoryManagerFactory privateConversationHistoryManagerFactory;
        /// <summary>
        /// Created in the constructor and reused, unlike the per-call ordering and sequence id
        /// providers.
        /// </summary>
        private readonly IUniqueIdProvider uniqueIdProvider;
        private readonly IConversationIdUtilities conversationIdUtilities;
        private readonly IComposingStateAsyncOperationFactory composingStateAsyncOperationFactory;
        private readonly IFileSizeDescriptionGenerator fileSizeDescriptionGenerator;
        private readonly IMessageContentTransformer messageContentTransformer;
        private readonly IUploadFileAsyncOperationFactory uploadFileAsyncOperationFactory;
        private readonly IManagedFileTransferCallFactory managedFileTransferCallFactory;
        private readonly IRelayingAudioCallFactory relayingAudioCallFactory;
        private readonly IMesageContentAlertTransformer mesageContentAlertTransformer;

        #endregion
    }
}
