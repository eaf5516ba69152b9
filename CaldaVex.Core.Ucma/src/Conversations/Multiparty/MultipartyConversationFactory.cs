/*
 * Builds multiparty conversation objects by combining long-lived services injected once with
 * helper objects created fresh for each conversation. The constructor stores the shared
 * collaborators and the audio flag. CreateMultipartyConversation checks its inputs and then wires
 * everything into a new MultipartyConversation. It also asks the composing-state and history
 * factories for instances keyed by the chat id. One remote composing-state notifier is created per
 * call and handed to both the conversation and its composing-state strategy, so the two work on
 * the same object.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Conversations.Archiving;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal sealed class MultipartyConversationFactory : IMultipartyConversationFactory
    {
        /// <summary>
        /// Every field here is set once in the constructor and reused by every conversation this
        /// factory creates, so these collaborators are shared across conversations rather than
        /// owned by any one of them.
        /// </summary>
        private readonly ITimestampProvider timestampProvider;
        private readonly IMultipartyInvitationAsyncOperationFactory invitationAsyncOperationFactory;
        /// <summary>
        /// Converts inbound string content into message content; it is passed straight into each
        /// conversation.
        /// </summary>
        private readonly IMessageFormatterStrategy<string, IMessageContent> inboundMessageFormatterStrategy;
        /// <summary>
        /// Used only to build each conversation's send-message operation factory, together with the
        /// timestamp provider and local user resolver.
        /// </summary>
        private readonly IMessageFormatter<IMessageContent, IWrappedOutboundInstantMessage> outboundMessageFormatter;
        private readonly IConferenceInitializationStrategy conferenceInitializationStrategy;
        private readonly IMultipartyChatNotifyComposingAsyncOperationFactory notifyComposingAsyncOperationFactory;
        /// <summary>
        /// Called once per conversation with the chat id and that conversation's notifier to get a
        /// composing-state strategy.
        /// </summary>
        private readonly IMultipartyChatComposingStateStrategyFactory composingStateStrategyFactory;
        private readonly IDependencyResolver<string> localUserResolver;
        /// <summary>
        /// Called once per conversation with the chat id, so each conversation gets its own history
        /// manager.
        /// </summary>
        private readonly IMultipartyConversationHistoryManagerFactory multipartyConversationHistoryManagerFactory;
        private readonly IWrappedSipUriParser sipUriParser;
        /// <summary>
        /// Read in two ways: its invitations-sent counter goes to each invitation manager, and the
        /// whole bundle goes to the conversation.
        /// </summary>
        private readonly MultipartyPerformanceCounterBundle performanceCounterBundle;
        /// <summary>
        /// Forwarded unchanged to every conversation created by this factory.
        /// </summary>
        private readonly bool isMultipartyAudioEnabled;

        public MultipartyConversationFactory(
            IMultipartyInvitationAsyncOperationFactory invitationAsyncOperationFactory,
            ITimestampProvider timestampProvider,
            IMessageFormatterStrategy<string, IMessageContent> inboundMessageFormatterStrategy,
            IMessageFormatter<IMessageContent, IWrappedOutboundInstantMessage> outboundMessageFormatter,
            IConferenceInitializationStrategy conferenceInitializationStrategy,
            IMultipartyChatNotifyComposingAsyncOperationFactory notifyComposingAsyncOperationFactory,
            IMultipartyChatComposingStateStrategyFactory composingStateStrategyFactory,
            IDependencyResolver<string> localUserResolver,
            IMultipartyConversationHistoryManagerFactory multipartyConversationHistoryManagerFactory,
            IWrappedSipUriParser sipUriParser,
            MultipartyPerformanceCounterBundle performanceCounterBundle,
            bool isMultipartyAudioEnabled)
        {
            // The assertions run before any field is assigned, so a failing argument stops
            // construction before anything is stored.
            AssertionHelper.NotNull(invitationAsyncOperationFactory, "invitationAsyncOperationFactory");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(inboundMessageFormatterStrategy, "inboundMessageFormatterStrategy");
            AssertionHelper.NotNull(outboundMessageFormatter, "outboundMessageFormatter");
            AssertionHelper.NotNull(conferenceInitializationStrategy, "conferenceInitializationStrategy");
            AssertionHelper.NotNull(notifyComposingAsyncOperationFactory, "notifyComposingAsyncOperationFactory");
            AssertionHelper.NotNull(localUserResolver, "localUserResolver");
            AssertionHelper.NotNull(multipartyConversationHistoryManagerFactory, "multipartyConversationHistoryManagerFactory");
            AssertionHelper.NotNull(sipUriParser, "sipUriParser");
            AssertionHelper.NotNull(performanceCounterBundle, "performanceCounterBundle");

            this.invitationAsyncOperationFactory = invitationAsyncOperationFactory;
            this.timestampProvider = timestampProvider;
            this.inboundMessageFormatterStrategy = inboundMessageFormatterStrategy;
            this.outboundMessageFormatter = outboundMessageFormatter;
            this.conferenceInitializationStrategy = conferenceInitializationStrategy;
            this.notifyComposingAsyncOperationFactory = notifyComposingAsyncOperationFactory;
            this.composingStateStrategyFactory = composingStateStrategyFactory;
            this.localUserResolver = localUserResolver;
            this.multipartyConversationHistoryManagerFactory = multipartyConversationHistoryManagerFactory;
            this.sipUriParser = sipUriParser;
            this.performanceCounterBundle = performanceCounterBundle;
            this.isMultipartyAudioEnabled = isMultipartyAudioEnabled;
        }

        /// <summary>
        /// Each call returns a distinct conversation that has its own buffers, providers and
        /// invitation manager but shares the injected services.
        /// </summary>
        public IMultipartyConversation CreateMultipartyConversation(
            string multipartyChatId,
            string subject,
            IWrappedLocalEndpoint localEndpoint)
        {
            // The chat id must be non-null and non-empty because it identifies the conversation
            // and keys the composing-state strategy and history manager; subject is passed through
            // without any check.
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(localEndpoint, "localEndpoint");

            // Created here, outside the constructor call, because the same instance must go both
            // to the conversation and to the composing-state strategy factory.
            var multipartyChatRemoteComposingStateNotifier = new MultipartyChatRemoteComposingStateNotifier();

            // The argument order must match the MultipartyConversation constructor exactly. Two
            // separate MaxLimitAsyncOperationBuffer instances and two EventReceivalProvider
            // instances with different event types are created, so each conversation role gets its
            // own buffer or provider rather than sharing one.
            return new MultipartyConversation(
                multipartyChatId,
                subject,
                localEndpoint,
                new MultipartyInvitationManager(
                    this.invitationAsyncOperationFactory,
                    new DefaultAsyncOperationBuffer(),
                    this.performanceCounterBundle.MultipartyInvitationsSentCounter),
                this.timestampProvider,
                new OrderingIdProvider(),
                this.inboundMessageFormatterStrategy,
                new EventReceivalProvider<MultipartyChatParticipantAttendanceChangedData>(),
                this.conferenceInitializationStrategy,
                new MaxLimitAsyncOperationBuffer(),
                new MultipartyChatSendMessageAsyncOperationFactory(this.timestampProvider, this.outboundMessageFormatter, this.localUserResolver),
                this.notifyComposingAsyncOperationFactory,
                multipartyChatRemoteComposingStateNotifier,
                this.composingStateStrategyFactory.CreateComposingStateStrategy(multipartyChatId, multipartyChatRemoteComposingStateNotifier),
                this.multipartyConversationHistoryManagerFactory.CreateMultipartyConversationHistoryManager(multipartyChatId),
                this.sipUriParser,
                new EventReceivalProvider<WrappedStateChangedEventArgs<WrappedConversationState>>(),
                new JoinInboundConferenceSessionAsyncOperationFactory(),
                new MultipartyConversationStateProvider(),
                new MaxLimitAsyncOperationBuffer(),
                new RelayingAudioCallFactory(),
                this.performanceCounterBundle,
                this.isMultipartyAudioEnabled);
        }
    }
}
