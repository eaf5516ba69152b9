/*
 * Drives one multiparty chat on a wrapped UCMA conversation through a fixed state machine. An
 * instance starts at Idle and takes exactly one entry path: an incoming invitation, explicit
 * creation, local escalation of a private conversation, or remote escalation. Each path then moves
 * to Joined, Ended and finally Disposed. Every path attaches the conversation, joins a conference
 * session, sets up the instant messaging call, and then tries the Joined transition; failures end
 * the multiparty and usually surface as path-specific exceptions. Handlers on the conversation,
 * call, flow and MCU sessions turn wrapped events into this class's public events, archive
 * messages and update counters. Sends and composing notices share one async buffer, inbound
 * conference joins use another, and the single relaying audio call is guarded by its own lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Conversations.Archiving;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// An intelligent abstraction of a multiparty conversation.
    /// </summary>
    internal sealed class MultipartyConversation : IMultipartyConversation, IDisposable
    {
        /// <summary>
        /// Creates a new <see cref="MultipartyConversation"/> instance.
        /// </summary>
        /// <param name="multipartyConversationId"></param>
        /// <param name="subject"></param>
        /// <param name="localEndpoint">The local endpoint on which to make new multiparty conversations.</param>
        /// <param name="invitationManager"></param>
        /// <param name="timestampProvider"></param>
        /// <param name="messageOrderingIdProvider"></param>
        /// <param name="inboundMessageFormatterStrategy"></param>
        /// <param name="participantAttendanceChangedEventReceivalProvider"></param>
        /// <param name="conferenceInitializationStrategy"></param>
        /// <param name="messageAsyncOperationBuffer"></param>
        /// <param name="multipartyChatSendMessageAsyncOperationFactory"></param>
        /// <param name="notifyComposingAsyncOperationFactory"></param>
        /// <param name="remoteComposingStateNotifier"></param>
        /// <param name="remoteComposingStateStrategy"></param>
        /// <param name="conversationHistoryManager"></param>
        /// <param name="sipUriParser"></param>
        /// <param name="conversationStateChangedEventReceivalProvider"></param>
        /// <param name="multipartyChatJoinAsyncOperationFactory"></param>
        /// <param name="joinMultipartyConversationStateProvider"></param>
        /// <param name="multipartyStateAsyncOperationBuffer"></param>
        /// <param name="relayingAudioCallFactory"></param>
        /// <param name="performanceCounterBundle"></param>
        /// <param name="isMultipartyAudioEnabled"></param>
        public MultipartyConversation(string multipartyConversationId,
            string subject,
            IWrappedLocalEndpoint localEndpoint,
            IMultipartyInvitationManager invitationManager,
            ITimestampProvider timestampProvider,
            IOrderingIdProvider messageOrderingIdProvider,
            IMessageFormatterStrategy<string, IMessageContent> inboundMessageFormatterStrategy,
            IEventReceivalProvider<MultipartyChatParticipantAttendanceChangedData> participantAttendanceChangedEventReceivalProvider,
            IConferenceInitializationStrategy conferenceInitializationStrategy,
            ISimpleAsyncOperationBuffer messageAsyncOperationBuffer,
            IMultipartyChatSendMessageAsyncOperationFactory multipartyChatSendMessageAsyncOperationFactory,
            IMultipartyChatNotifyComposingAsyncOperationFactory notifyComposingAsyncOperationFactory,
            IMultipartyChatRemoteComposingStateNotifier remoteComposingStateNotifier,
            IMultipartyChatRemoteComposingStateStrategy remoteComposingStateStrategy,
            IMultipartyConversationHistoryManager conversationHistoryManager,
            IWrappedSipUriParser sipUriParser,
            IEventReceivalProvider<WrappedStateChangedEventArgs<WrappedConversationState>> conversationStateChangedEventReceivalProvider,
            IJoinInboundConferenceSessionAsyncOperationFactory multipartyChatJoinAsyncOperationFactory,
            IMultipartyConversationStateProvider joinMultipartyConversationStateProvider,
            ISimpleAsyncOperationBuffer multipartyStateAsyncOperationBuffer,
            IRelayingAudioCallFactory relayingAudioCallFactory,
            MultipartyPerformanceCounterBundle performanceCounterBundle,
            bool isMultipartyAudioEnabled)
        {
            // Every reference dependency is checked here, but subject is not, so it may be null.
            // The ID must also be non-empty because it appears in every event, log line and async
            // operation this instance creates. The audio flag is a plain value and needs no check.
            AssertionHelper.NotNullOrEmpty(multipartyConversationId, "multipartyConversationId");
            AssertionHelper.NotNull(localEndpoint, "localEndpoint");
            AssertionHelper.NotNull(invitationManager, "invitationManager");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
            AssertionHelper.NotNull(inboundMessageFormatterStrategy, "inboundMessageFormatterStrategy");
            AssertionHelper.NotNull(participantAttendanceChangedEventReceivalProvider, "participantAttendanceChangedEventReceivalProvider");
            AssertionHelper.NotNull(conferenceInitializationStrategy, "conferenceInitializationStrategy");
            AssertionHelper.NotNull(messageAsyncOperationBuffer, "messageAsyncOperationBuffer");
            AssertionHelper.NotNull(multipartyChatSendMessageAsyncOperationFactory, "multipartyChatSendMessageAsyncOperationFactory");
            AssertionHelper.NotNull(notifyComposingAsyncOperationFactory, "notifyComposingAsyncOperationFactory");
            AssertionHelper.NotNull(remoteComposingStateNotifier, "remoteComposingStateNotifier");
            AssertionHelper.NotNull(remoteComposingStateStrategy, "remoteComposingStateStrategy");
            AssertionHelper.NotNull(conversationHistoryManager, "conversationHistoryManager");
            AssertionHelper.NotNull(sipUriParser, "sipUriParser");
            AssertionHelper.NotNull(conversationStateChangedEventReceivalProvider, "conversationStateChangedEventReceivalProvider");
            AssertionHelper.NotNull(multipartyChatJoinAsyncOperationFactory, "multipartyChatJoinAsyncOperationFactory");
            AssertionHelper.NotNull(joinMultipartyConversationStateProvider, "joinMultipartyConversationStateProvider");
            AssertionHelper.NotNull(multipartyStateAsyncOperationBuffer, "multipartyStateAsyncOperationBuffer");
            AssertionHelper.NotNull(relayingAudioCallFactory, "relayingAudioCallFactory");
            AssertionHelper.NotNull(performanceCounterBundle, "performanceCounterBundle");

            // The ID and subject are fixed for the instance's lifetime. The fields assigned from
            // here on are read later by the entry paths and by the event handlers.
            MultipartyConversationId = multipartyConversationId;
            Subject = subject;
            this.messageAsyncOperationBuffer = messageAsyncOperationBuffer;
            this.multipartyChatSendMessageAsyncOperationFactory = multipartyChatSendMessageAsyncOperationFactory;
            this.invitationManager = invitationManager;
            this.timestampProvider = timestampProvider;
            this.messageOrderingIdProvider = messageOrderingIdProvider;
            this.notifyComposingAsyncOperationFactory = notifyComposingAsyncOperationFactory;
            this.remoteComposingStateNotifier = remoteComposingStateNotifier;
            this.remoteComposingStateStrategy = remoteComposingStateStrategy;

            // Each instance gets its own machine, built from the shared static factory and
            // starting at Idle. Subscribing OnStateChanged here means every later transition
            // updates counters, tears down any audio call on Ended, and is re-raised as
            // StateChanged. No transition happens inside the constructor, so the fields assigned
            // after this subscription are set before the handler first runs.
            stateMachine = StateMachineFactory.CreateStateMachine();
            stateMachine.StateChanged += OnStateChanged;
            // The notifier's aggregated composing changes are forwarded as
            // RemoteComposingStateChanged through OnComposingStateChanged. This subscription lasts
            // until Dispose removes it.
            this.remoteComposingStateNotifier.RemoteComposingStateChanged += OnComposingStateChanged;

            // These dependencies are used only once an entry path has attached a conversation:
            // formatting inbound messages, attendance deduplication, conference setup, history,
            // URI parsing and the inbound join operation.
            this.inboundMessageFormatterStrategy = inboundMessageFormatterStrategy;
            this.participantAttendanceChangedEventReceivalProvider = participantAttendanceChangedEventReceivalProvider;
            this.conferenceInitializationStrategy = conferenceInitializationStrategy;
            this.conversationHistoryManager = conversationHistoryManager;
            this.sipUriParser = sipUriParser;
            this.conversationStateChangedEventReceivalProvider = conversationStateChangedEventReceivalProvider;
            this.multipartyChatJoinAsyncOperationFactory = multipartyChatJoinAsyncOperationFactory;
            this.joinMultipartyConversationStateProvider = joinMultipartyConversationStateProvider;
            this.multipartyStateAsyncOperationBuffer = multipartyStateAsyncOperationBuffer;
            this.relayingAudioCallFactory = relayingAudioCallFactory;
            this.performanceCounterBundle = performanceCounterBundle;
            // When this flag is false, Audio is stripped from invitation modalities and an IM
            // block-all change ends the multiparty. When it is true, block-all only toggles the
            // Message modality.
            this.isMultipartyAudioEnabled = isMultipartyAudioEnabled;

            // Instances start with text messaging only. InitializeWithInvitation may replace this
            // value from the invitation's media types, and the IM MCU handler toggles the Message
            // flag when audio is enabled.
            activeModalities = SupportedChatModalities.Message;
        }

        // The audio call lock prevents simultaneous accesses to the audio call instance field
        private readonly object audioCallLock = new object();

        /// <summary>
        /// Builds the transition table shared by all instances. Idle is the only state that can
        /// enter Incoming, Creating or either escalation state, and no state returns to Idle, so
        /// each instance runs at most one entry path. Ended can only move to Disposed, so once a
        /// conversation has ended, later TrySetAsJoined or TrySetAsEnded calls are refused. Every
        /// listed state, including Idle, can move directly to Disposed.
        /// </summary>
        static MultipartyConversation()
        {
            // Idle is the initial state of every machine this factory creates.
            StateMachineFactory = new StateMachineFactory<MultipartyConversationState>(MultipartyConversationState.Idle);

            // Idle cannot move straight to Ended. For that reason TryClose and TrySetAsEnded
            // return false on a conversation that no entry path has started yet.
            StateMachineFactory.When(MultipartyConversationState.Idle)
                .CanTransition(MultipartyConversationState.Incoming)
                .CanTransition(MultipartyConversationState.Creating)
                .CanTransition(MultipartyConversationState.Disposed)
                .CanTransition(MultipartyConversationState.EscalatingLocally)
                .CanTransition(MultipartyConversationState.EscalatingRemotely);
            // An incoming conversation joins through AutoJoining, when the invitation triggers
            // auto-accept, or through Joining, when JoinAsync is called. Joined is also listed as
            // a direct target, and the conversation may end while still waiting here.
            StateMachineFactory.When(MultipartyConversationState.Incoming)
                .CanTransition(MultipartyConversationState.AutoJoining)
                .CanTransition(MultipartyConversationState.Joining)
                .CanTransition(MultipartyConversationState.Joined)
                .CanTransition(MultipartyConversationState.Ended)
                .CanTransition(MultipartyConversationState.Disposed);
            // A created conversation has no lobby step. It either reaches Joined or ends.
            StateMachineFactory.When(MultipartyConversationState.Creating)
                .CanTransition(MultipartyConversationState.Joined)
                .CanTransition(MultipartyConversationState.Ended)
                .CanTransition(MultipartyConversationState.Disposed);
            // Local escalation either succeeds into Joined or ends. EscalateLocallyAsync maps
            // every establishment failure to Ended.
            StateMachineFactory.When(MultipartyConversationState.EscalatingLocally)
                .CanTransition(MultipartyConversationState.Joined)
                .CanTransition(MultipartyConversationState.Ended)
                .CanTransition(MultipartyConversationState.Disposed);
            // Remote escalation has the same outcomes as local escalation: Joined after
            // DoAcceptRemoteEscalation succeeds, or Ended.
            StateMachineFactory.When(MultipartyConversationState.EscalatingRemotely)
                .CanTransition(MultipartyConversationState.Joined)
                .CanTransition(MultipartyConversationState.Ended)
                .CanTransition(MultipartyConversationState.Disposed);
            // Both inbound join states may stop in InLobby when the conference session reports a
            // lobby status instead of a completed join.
            StateMachineFactory.When(MultipartyConversationState.AutoJoining)
                .CanTransition(MultipartyConversationState.InLobby)
                .CanTransition(MultipartyConversationState.Joined)
                .CanTransition(MultipartyConversationState.Ended)
                .CanTransition(MultipartyConversationState.Disposed);
            // Joining differs from AutoJoining only in who started it. JoinAsync reports the
            // outcome to its caller, while the auto path reports it through state changes only.
            StateMachineFactory.When(MultipartyConversationState.Joining)
                .CanTransition(MultipartyConversationState.InLobby)
                .CanTransition(MultipartyConversationState.Joined)
                .CanTransition(MultipartyConversationState.Ended)
                .CanTransition(MultipartyConversationState.Disposed);
            // InLobby moves to Joined once CompleteJoiningConferenceFromLobby establishes the IM
            // call. A rejection from the lobby ends the conversation.
            StateMachineFactory.When(MultipartyConversationState.InLobby)
                .CanTransition(MultipartyConversationState.Joined)
                .CanTransition(MultipartyConversationState.Ended)
                .CanTransition(MultipartyConversationState.Disposed);
            // Joined can only end or be disposed. Leaving it is what OnStateChanged counts as a
            // leave.
            StateMachineFactory.When(MultipartyConversationState.Joined)
                .CanTransition(MultipartyConversationState.Ended)
                .CanTransition(MultipartyConversationState.Disposed);
            // Ended can only move to Disposed, so any failure handler that runs after an end finds
            // both Ended and Joined refused.
            StateMachineFactory.When(MultipartyConversationState.Ended)
                .CanTransition(MultipartyConversationState.Disposed);
        }

        #region Connector events

        /// <inheritdoc />
        public event EventHandler<StateChangedEventArgs<MultipartyConversationState>> StateChanged;

        /// <inheritdoc />
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <inheritdoc />
        public event EventHandler<MultipartyChatParticipantsChangedEventArgs> ParticipantsChanged;

        /// <inheritdoc />
        public event EventHandler<ComposingStateChangedEventArgs> RemoteComposingStateChanged;

        /// <inheritdoc />
        public event EventHandler<CallEndedEventArgs> CallEnded;

        /// <inheritdoc />
        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        /// <inheritdoc />
        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        /// <inheritdoc />
        public event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> ActiveModalitiesChanged;

        /// <inheritdoc />
        public event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> ParticipantModalitiesChanged;

        #endregion

        #region IMultipartyConversation implementation

        /// <inheritdoc />
        public string MultipartyConversationId { get; }

        /// <inheritdoc />
        public string Subject { get; }

        /// <inheritdoc />
        public MultipartyConversationState State
        {
            // Reflects the state machine directly, so another thread or an event handler may
            // change it right after it is read. The entry paths therefore decide by whether
            // Transition succeeds rather than by a prior read of this property.
            get { return stateMachine.State; }
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteUsersAsync(IEnumerable<string> userIds, string message)
        {
            // message must not be null but may be empty. EscalateLocallyAsync passes string.Empty.
            AssertionHelper.NotNull(userIds, "userIds");
            AssertionHelper.NotNull(message, "message");

            // Disposal is checked before Joined, so a disposed instance reports
            // ObjectDisposedException rather than InvalidOperationException.
            AssertNotDisposed("invite users");
            AssertJoined("invite users");

            // Returns one task per invited user without awaiting them. The attendance provider
            // passed here is the same one OnRemoteParticipantAttendanceChanged consults to drop
            // attendance events already marked as received, so the invitation manager and that
            // handler share one record.
            return invitationManager.InviteUsersAsync(
                conversation,
                userIds,
                message,
                participantAttendanceChangedEventReceivalProvider);
        }

        /// <inheritdoc />
        public async Task<MultipartyChatEscalationResult> EscalateLocallyAsync(IWrappedConversation privateConversation, IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(privateConversation, "privateConversation");
            // Any later failure ends this instance, so a bad private conversation makes the
            // multiparty unusable rather than leaving it Idle. These null checks run before the
            // transition.
            AssertionHelper.NotNull(userIds, "userIds");

            AssertNotDisposed("locally escalate conversation");

            // The private conversation's first call, if it has one, is reused as the conference IM
            // call. If it has none, a new call is created after the conference session is joined.
            var privateConversationCall = privateConversation.Calls.FirstOrDefault();
            // Only Idle allows EscalatingLocally. The lambda passed with the target state attaches
            // the conversation and, when a call exists, adopts that call and subscribes to it and
            // to its flow. This ties the field setup to the state change.
            if (!stateMachine.Transition(MultipartyConversationState.EscalatingLocally, () =>
                {
                    SetConversation(privateConversation);

                    if (privateConversationCall != null)
                    {
                        instantMessagingCall = privateConversationCall;
                        RegisterEventHandlers(privateConversationCall);
                        RegisterEventHandlers(privateConversationCall.Flow);
                    }
                }))
            {
                Logger.Verbose("Abandoning joining multiparty with ID '{0}' as part of an explicit join request as the current state '{1}' does not support escalating locally.", MultipartyConversationId, State);
                throw new InvalidOperationException(string.Format("Cannot escalate locally multiparty as the current state '{0}' does not allow for the multiparty to be escalated.", State));
            }

            // Both establishment paths first join a new conference session using the
            // initialization strategy. They differ only in whether the existing call is escalated
            // or a new IM call is created and established.
            try
            {
                if (privateConversationCall == null)
                {
                    await EstablishNewConferenceWithNewImCallAsync();
                }
                else
                {
                    await EstablishNewConferenceWithExistingImCallAsync();
                }
            }
            catch (ConferenceInitializationException exception)
            {
                // Every establishment failure ends the multiparty before the exception leaves this
                // method. Subscribers therefore see Ended through StateChanged as well as the
                // caller seeing the exception.
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatEscalationException(
                    "Could not locally escalate call as initializing the conference failed. See the inner exception for details.",
                    MultipartyChatEscalationFailureReason.Unknown,
                    exception);
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException and TimeoutException are already wrapped with context
                // by the private establishment helpers, so they are rethrown unchanged rather than
                // wrapped again.
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw;
            }
            catch (TimeoutException)
            {
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw;
            }
            catch (WrappedOperationFailureException exception)
            {
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatEscalationException(
                    "Could not locally escalate call as part of establishing a multiparty as " + ErrorHelper.GetOperationFailureReasonDescription(exception.FailureReason) + ".",
                    MultipartyChatEscalationFailureReason.Unknown,
                    exception);
            }
            catch (WrappedConferenceFailureException exception)
            {
                // Only conference failures carry a failure reason that is mapped to a specific
                // escalation failure reason. The other wrapped exceptions report Unknown.
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatEscalationException(
                    "Could not locally escalate call as part of establishing a multiparty. See inner exception for details.",
                    ErrorHelper.GetMultipartyChatEscalationErrorReason(exception.FailureReason),
                    exception);
            }
            catch (WrappedFailureRequestException exception)
            {
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatEscalationException(
                    "Could not locally escalate call as part of establishing a multiparty. See inner exception for details.",
                    MultipartyChatEscalationFailureReason.Unknown,
                    exception);
            }
            catch (WrappedRealTimeException exception)
            {
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatEscalationException(
                    "Could not alocally escalate escalated call as part of establishing a multiparty. See inner exception for details.",
                    MultipartyChatEscalationFailureReason.Unknown,
                    exception);
            }

            Logger.Verbose("Handling successfully establishing multiparty conversation '{0}' by setting state to joined.", MultipartyConversationId);
            // Participants are read from the conversation after establishment. If an event handler
            // has already ended the multiparty, for example because the IM flow terminated, Ended
            // refuses Joined and the escalation fails here.
            if (!TrySetAsJoined(GetMultipartyChatParticipants()))
            {
                Logger.Verbose("Abandoning joining multiparty with ID '{0}' as part of an explicit join request as the current state '{1}' does not support joining.", MultipartyConversationId, State);
                throw new InvalidOperationException(string.Format("Cannot join multiparty as the current state '{0}' does not allow for the multiparty to be joined.", State));
            }

            // Invitations start only after Joined, because InviteUsersAsync asserts that state.
            // The users are invited with an empty message, and their tasks are handed back inside
            // the result without being awaited.
            var invitationResults = InviteUsersAsync(userIds, string.Empty);
            // Participants are read a second time here, after the Joined transition, so the result
            // reflects the conversation as it stands now rather than the list passed as Joined
            // metadata.
            return new MultipartyChatEscalationResult(
                MultipartyConversationId,
                GetMultipartyChatParticipants(),
                invitationResults);
        }

        /// <inheritdoc />
        public async Task<IMessage> SendMessageAsync(IMessageContent messageContent)
        {
            // This method needs a joined conversation and an established IM call.
            // instantMessagingCall is read without a lock when the operation is built.
            AssertionHelper.NotNull(messageContent, "messageContent");

            AssertNotDisposed("send instant message");
            AssertJoined("send instant message");

            // The operation captures the current IM call, the content and the shared ordering ID
            // provider when it is built, then waits its turn in messageAsyncOperationBuffer. That
            // buffer is shared with composing notices.
            var sendMessageAsyncOperation = multipartyChatSendMessageAsyncOperationFactory.CreateSendMessageAsyncOperation(MultipartyConversationId, instantMessagingCall, messageContent, messageOrderingIdProvider);

            try
            {
                // Sending counts as reading. All archived messages are marked not missed before
                // the send is even queued, and they stay marked even if the send later fails.
                conversationHistoryManager.SetAllMessagesAsNotMissed();

                // The buffer returns the message that was sent. The sent counter and the archive
                // are updated only after a successful send, so a failed send is neither counted
                // nor stored.
                var message = await messageAsyncOperationBuffer.EnqueueAsync(sendMessageAsyncOperation);

                performanceCounterBundle.MultipartyMessagesSentCounter.Increment();
                conversationHistoryManager.ArchiveMessage(message);

                return message;
            }
            catch (TaskCanceledException exception)
            {
                // A cancelled queued operation, such as after Dispose cancels the buffer, reaches
                // the caller as InvalidOperationException with the cancellation as its inner
                // exception.
                throw new InvalidOperationException(
                    "Could not send multiparty chat message as the operation was canceled. See the inner exception for details.",
                    exception);
            }
        }

        /// <inheritdoc />
        public async void NotifyComposing()
        {
            // As an async void method it gives the caller nothing to await. Only cancellation of
            // the queued operation is caught and logged.
            AssertJoined("notify composing");

            // Typing also counts as reading. Stored messages are marked not missed before the
            // notice is queued.
            conversationHistoryManager.SetAllMessagesAsNotMissed();

            // Uses the same buffer as SendMessageAsync, so composing notices queue alongside
            // outgoing messages on the current IM call.
            var notifyComposingAsyncOperation = notifyComposingAsyncOperationFactory.CreateNotifyComposingAsyncOperation(MultipartyConversationId, instantMessagingCall);

            try
            {
                await messageAsyncOperationBuffer.EnqueueAsync(notifyComposingAsyncOperation);
            }
            catch (TaskCanceledException exception)
            {
                Logger.Verbose("Ignoring cancellation of operation to notify of composing state in multiparty conversation '{0}'. See the exception for details.", exception, MultipartyConversationId);
            }
        }

        /// <inheritdoc />
        public async void NotifyNotComposing()
        {
            // Unlike NotifyComposing, this method also checks for disposal and does not touch the
            // message history.
            AssertNotDisposed("notify not composing");
            AssertJoined("notify not composing");

            var notifyComposingAsyncOperation = notifyComposingAsyncOperationFactory.CreateNotifyNotComposingAsyncOperation(MultipartyConversationId, instantMessagingCall);

            try
            {
                await messageAsyncOperationBuffer.EnqueueAsync(notifyComposingAsyncOperation);
            }
            catch (TaskCanceledException exception)
            {
                Logger.Verbose("Ignoring cancellation of operation to notify of not-composing state in multiparty conversation '{0}'. See the exception for details.", exception, MultipartyConversationId);
            }
        }

        /// <inheritdoc />
        public void NotifyRead()
        {
            // Performs no state checks. It only clears the missed flag on archived messages
            // through the history manager.
            conversationHistoryManager.SetAllMessagesAsNotMissed();
        }

        /// <inheritdoc />
        public void InitializeWithInvitation(IWrappedConferenceInvitation conferenceInvitation)
        {
            AssertionHelper.NotNull(conferenceInvitation, "conferenceInvitation");

            // This is the start of the incoming path. It only succeeds from Idle.
            AssertNotDisposed("initialize with invitation");

            // Modalities are computed before the transition. Audio is dropped unless multiparty
            // audio is enabled, so an invitation offering Message and Audio with audio disabled
            // yields Message only.
            var invitationModalities = GetLocalModalitiesFromMediaTypes(conferenceInvitation.AvailableMediaTypes);
            // Only Idle can move to Incoming. The lambda stores the invitation, attaches its
            // conversation and sets the active modalities, and the metadata carries those
            // modalities to StateChanged subscribers through OnStateChanged.
            if (!stateMachine.Transition(MultipartyConversationState.Incoming, () =>
                {
                    invitation = conferenceInvitation;
                    SetConversation(conferenceInvitation.Conversation);
                    activeModalities = invitationModalities;
                },
                new IncomingMultipartyConversationStateMetadata(invitationModalities)))
            {
                throw new InvalidOperationException("Cannot initialize multiparty conversation with invitation as it is not in a valid state.");
            }

            // If the invitation already requires auto-accept, joining starts now. Otherwise
            // AutoAcceptNeeded may start it later, unless JoinAsync has moved the state out of
            // Incoming first; in that case the auto path finds AutoJoining refused and stops.
            if (invitation.IsImmediateAutoAcceptNeeded)
            {
                Logger.Verbose("Beginning auto-accept for UCMA conversation '{0}' in multiparty conversation '{1}' as the invitation requires immediate auto-accepting.", conversation.Id, MultipartyConversationId);
                // AutoAcceptIncomingInvitation is async void, so this method returns before the
                // conference is joined. Its outcome appears only as state changes.
                AutoAcceptIncomingInvitation();
            }
            else
            {
                Logger.Verbose("Skipping auto-accept for UCMA conversation '{0}' in multiparty conversation '{1}' as the invitation does not require immediate auto-accepting.", conversation.Id, MultipartyConversationId);
                // The subscription is removed in UnregisterEventHandlers() during CleanUp.
                invitation.AutoAcceptNeeded += OnAutoAcceptNeeded;
            }
        }

        /// <inheritdoc />
        public async Task<IMultipartyChatJoinResult> JoinAsync()
        {
            // This is the explicit join of an incoming invitation, as opposed to the auto-accept
            // path.
            AssertNotDisposed("join multiparty");

            // Joining is allowed only from Incoming. A second JoinAsync call, or one made after
            // auto-accept began, lands in the checks below.
            if (!stateMachine.Transition(MultipartyConversationState.Joining))
            {
                // AutoJoining, InLobby and Joined mean a join has already started or finished,
                // which is reported as JoinInProgress. Any other state, such as Idle, Ended or an
                // escalation state, gives InvalidOperationException instead.
                if (stateMachine.State == MultipartyConversationState.AutoJoining ||
                    stateMachine.State == MultipartyConversationState.Joined ||
                    stateMachine.State == MultipartyConversationState.InLobby)
                {
                    throw new MultipartyChatJoinException(
                        string.Format(
                            "Cannot join multiparty as the current state '{0}' indicates a join is already in progress.",
                            State),
                        MultipartyChatJoinFailureReason.JoinInProgress,
                        null);
                }

                throw new InvalidOperationException(string.Format(
                    "Cannot join multiparty conversation '{0}' in state '{1}'.",
                    MultipartyConversationId,
                    State));
            }

            // This variable is assigned only inside the try, and every catch rethrows, so it is
            // always set when the switch below runs.
            InboundConferenceSessionJoinedStatus conferenceSessionJoinedStatus;
            try
            {
                // Accept failures of the wrapped kinds are logged and swallowed by
                // SafeAcceptInvitationAsync, so the conference join is attempted even when the
                // explicit accept failed.
                await SafeAcceptInvitationAsync();

                Logger.Verbose("Handling completion of accepting incoming invitation to multiparty with ID '{0}' by establishing a conference session for conversation '{1}'.", MultipartyConversationId, conversation.Id);
                // Returns InLobby without creating an IM call, or Joined after a new IM call has
                // been created and established.
                conferenceSessionJoinedStatus = await EstablishInboundConferenceWithNewImCallAsync();
            }
            catch (InvalidOperationException)
            {
                // Every failure ends the multiparty before the exception leaves this method.
                // Wrapped failures become MultipartyChatJoinException, and only conference
                // failures map to a specific join failure reason; the others use Unknown.
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw;
            }
            catch (TimeoutException)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw;
            }
            catch (WrappedOperationFailureException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatJoinException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed because " + ErrorHelper.GetOperationFailureReasonDescription(exception.FailureReason) + ". See the inner exception for details.",
                    MultipartyChatJoinFailureReason.Unknown,
                    exception);
            }
            catch (WrappedConferenceFailureException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatJoinException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed. See the inner exception for details.",
                    ErrorHelper.GetMultiPartyChatJoinFailureReason(exception.FailureReason),
                    exception);
            }
            catch (WrappedFailureRequestException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatJoinException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed. See the inner exception for details.",
                    MultipartyChatJoinFailureReason.Unknown,
                    exception);
            }
            catch (WrappedFailureResponseException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatJoinException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed. See the inner exception for details.",
                    MultipartyChatJoinFailureReason.Unknown,
                    exception);
            }
            catch (WrappedRealTimeException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatJoinException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed. See the inner exception for details.",
                    MultipartyChatJoinFailureReason.Unknown,
                    exception);
            }

            // Maps the session status to a result. Lobby gives a lobby result and the InLobby
            // state, joined gives the participants and the Joined state, and any other status ends
            // the multiparty.
            switch (conferenceSessionJoinedStatus)
            {
                case InboundConferenceSessionJoinedStatus.InLobby:
                    Logger.Verbose("Handling establishment of conferenced session to the lobby for conversation '{0}' by declaring multiparty conversation '{1}' as in lobby.", conversation.Id, MultipartyConversationId);
                    // If a handler has already ended the conversation, InLobby is refused and the
                    // join is reported as cancelled rather than failed.
                    if (!stateMachine.Transition(MultipartyConversationState.InLobby))
                    {
                        throw new OperationCanceledException(string.Format(
                            "The operation to join the multiparty conversation has been cancelled. The current state is '{0}'.",
                            stateMachine.State));
                    }
                    // In the lobby no IM call exists yet. OnConversationStateChanged completes the
                    // join through CompleteJoiningConferenceFromLobby when the conversation moves
                    // from InLobby to Conferenced.
                    return new MultipartyChatLobbyResult(MultipartyConversationId);

                case InboundConferenceSessionJoinedStatus.Joined:
                    var participants = GetMultipartyChatParticipants();
                    // The participant list is a snapshot built by ToList, so the count logged here
                    // and the metadata passed to TrySetAsJoined come from the same enumeration.
                    Logger.Verbose("Handling completion of establishment of inbound conferenced call in UCMA conversation '{0}' with session URI '{1}' and call ID '{2}' by declaring multiparty conversation '{3}' as joined with '{4}' participants.", conversation.Id, conversation.ConferenceSession.ConferenceUri, instantMessagingCall.CallId, MultipartyConversationId, participants.Count());
                    if (!TrySetAsJoined(participants))
                    {
                        throw new OperationCanceledException(string.Format(
                            "The operation to join the multiparty conversation has been cancelled. The current state is '{0}'.",
                            stateMachine.State));
                    }
                    // An explicit join marks existing history as read. The auto-join path instead
                    // marks new messages as missed.
                    conversationHistoryManager.SetAllMessagesAsNotMissed();

                    return new MultipartyChatJoinResult(MultipartyConversationId, participants);

                default:
                    Logger.Verbose("Handling establishment of conferenced session for conversation '{0}' with unrecognized result joined status '{1}' by declaring multiparty conversation '{2}' as ended.", conversation.Id, conferenceSessionJoinedStatus, MultipartyConversationId);
                    TrySetAsEnded(MultipartyChatEndedReason.Ended);
                    throw new MultipartyChatJoinException(
                        string.Format("Failed to establish multiparty conversation as an unknown result '{0}' was encountered while establishing the conversation.", conferenceSessionJoinedStatus),
                        MultipartyChatJoinFailureReason.Unknown,
                        null);
            }
        }

        /// <inheritdoc />
        public async Task CreateAsync(IWrappedConversation newConversation)
        {
            AssertionHelper.NotNull(newConversation, "newConversation");

            // This method takes a fresh conversation and turns it into a new conference owned by
            // this instance.
            AssertNotDisposed("create multiparty conversation");

            // A new conference IM call is always created, so a conversation that already has calls
            // is rejected before any state change, leaving the instance in Idle.
            if (newConversation.Calls.Any())
            {
                throw new InvalidOperationException("Cannot create a multiparty conversation from a conversation with existing calls.");
            }

            // Only Idle can enter Creating. The conversation is attached through the lambda tied
            // to that transition.
            if (!stateMachine.Transition(MultipartyConversationState.Creating, () => { SetConversation(newConversation); }))
            {
                throw new InvalidOperationException(string.Format(
                    "Cannot initiate creation of multiparty conversation '{0}' in state '{1}'.",
                    MultipartyConversationId,
                    State));
            }

            try
            {
                Logger.Verbose("Beginning creating multiparty conversation '{0}' by establishing conference session with new call in UCMA conversation '{1}'.", MultipartyConversationId, conversation.Id);
                // Joins a new conference session with options from the initialization strategy,
                // initializes its properties, then creates and establishes the IM call.
                await EstablishNewConferenceWithNewImCallAsync();
            }
            catch (ConferenceInitializationException exception)
            {
                // CreateAsync and EscalateLocallyAsync are the two paths that run
                // JoinNewConferenceSessionAsync with the initialization strategy, and both handle
                // ConferenceInitializationException. In both, the failure ends the multiparty and
                // is then wrapped with reason Unknown.
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatCreationException(
                    "Could not create multiparty conversation as initializing the conference failed. See the inner exception for details.",
                    MultipartyChatCreationFailureReason.Unknown,
                    exception);
            }
            catch (InvalidOperationException)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw;
            }
            catch (TimeoutException)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw;
            }
            catch (WrappedOperationFailureException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatCreationException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed because " + ErrorHelper.GetOperationFailureReasonDescription(exception.FailureReason) + ". See the inner exception for details.",
                    MultipartyChatCreationFailureReason.Unknown,
                    exception);
            }
            catch (WrappedConferenceFailureException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                // Only conference failures map to a specific creation failure reason. Every branch
                // ends the multiparty first, as on the other entry paths.
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatCreationException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed. See the inner exception for details.",
                    ErrorHelper.GetMultipartyChatCreationFailureReason(exception.FailureReason),
                    exception);
            }
            catch (WrappedFailureRequestException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatCreationException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed. See the inner exception for details.",
                    MultipartyChatCreationFailureReason.Unknown,
                    exception);
            }
            catch (WrappedFailureResponseException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatCreationException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed. See the inner exception for details.",
                    MultipartyChatCreationFailureReason.Unknown,
                    exception);
            }
            catch (WrappedRealTimeException exception)
            {
                Logger.Verbose("Handling failure to establish confererenced instant mesasging call in UCMA conversation '{0}' for multiparty conversation '{1}' by declaring the conversation as ended.", conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
                throw new MultipartyChatCreationException(
                    "Failed to establish multiparty conversation as the operation to establish the conferenced instant messaging call failed. See the inner exception for details.",
                    MultipartyChatCreationFailureReason.Unknown,
                    exception);
            }

            var participants = GetMultipartyChatParticipants();
            // The session URI and the IM call ID are read here for the log. Both were set by the
            // successful establishment above.
            Logger.Verbose("Handling completion of establishment of newly created conferenced call in UCMA conversation '{0}' with session URI '{1}' and call ID '{2}' by declaring multiparty conversation '{3}' as joined with '{4}' participants.", conversation.Id, conversation.ConferenceSession.ConferenceUri, instantMessagingCall.CallId, MultipartyConversationId, participants.Count());
            // Unlike JoinAsync, a refused Joined transition here throws InvalidOperationException
            // rather than OperationCanceledException.
            if (!TrySetAsJoined(participants))
            {
                throw new InvalidOperationException(string.Format(
                    "The operation to create the multiparty conversation has been cancelled. The current state is '{0}'.",
                    stateMachine.State));
            }
        }

        /// <inheritdoc />
        public void InitializeWithRemoteEscalatingConversation(IWrappedConversation originatorPrivateConversation, string originatorPrivateConversationId)
        {
            // This is the start of the path where another party escalated the private conversation
            // and this side accepts it.
            AssertionHelper.NotNull(originatorPrivateConversation, "originatorPrivateConversation");
            AssertionHelper.NotNullOrEmpty(originatorPrivateConversationId, "originatorPrivateConversationId");

            AssertNotDisposed("initialize with remotely escalating conversation");

            // Validation runs before the transition, so an unsuitable conversation throws
            // ArgumentException and leaves the state at Idle.
            var existingCall = GetAndValidateCallForEscalating(originatorPrivateConversation);
            // Only Idle can enter EscalatingRemotely. The existing idle call and its flow are
            // adopted and subscribed, and the metadata carries the originating private
            // conversation ID and subject to StateChanged subscribers.
            if (!stateMachine.Transition(MultipartyConversationState.EscalatingRemotely, () =>
                {
                    SetConversation(originatorPrivateConversation);
                    instantMessagingCall = existingCall;
                    RegisterEventHandlers(existingCall);
                    RegisterEventHandlers(existingCall.Flow);
                },
                new RemoteEscalationMetadata(originatorPrivateConversationId, originatorPrivateConversation.Subject)))
            {
                throw new InvalidOperationException(string.Format("Cannot initialize with escalating conversation '{0}' in state '{1}'.", MultipartyConversationId, State));
            }
            Logger.Verbose("Beginning initializing multiparty conversation '{0}' with remotely escalating UCMA conversation '{1}' by accepting remote escalation for existing call with ID '{2}'.", MultipartyConversationId, conversation.Id, instantMessagingCall.CallId);
            // DoAcceptRemoteEscalation is async void, so this method returns before the conference
            // is joined. The outcome is reported only through state changes.
            DoAcceptRemoteEscalation();
        }

        #endregion IMultipartyConversation implementation

        #region Relaying audio call methods

        /// <summary>
        /// Starts a new relaying audio call in this multiparty conversation.
        /// </summary>
        /// <param name="callId"></param>
        /// <param name="initialOffer"></param>
        /// <returns></returns>
        public Task StartCallAsync(string callId, string initialOffer)
        {
            // Both IDs are required here, before the lock is taken.
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(initialOffer, "initialOffer");

            // The Joined check and the active-call check run under the lock, so two concurrent
            // starts cannot both create a call.
            lock (audioCallLock)
            {
                AssertJoined("start call");

                // Only one relaying audio call may exist per multiparty at a time.
                if (audioCall != null)
                {
                    throw new InvalidOperationException("Cannot start a call as there is already an active call in this multiparty.");
                }

                // The call is stored and subscribed before StartAsync, so offer, answer and ended
                // events raised while it starts reach this instance. The start task is returned
                // without being awaited.
                audioCall = relayingAudioCallFactory.CreateRelayingAudioCall(callId, conversation);
                RegisterEventHandlers(audioCall);

                return audioCall.StartAsync(initialOffer);
            }
        }

        /// <summary>
        /// Ends the audio call in this multiparty conversation.
        /// </summary>
        /// <param name="callId"></param>
        public void EndCall(string callId)
        {
            // EndCall is synchronous. It neither awaits the call nor raises CallEnded itself.
            AssertionHelper.NotNullOrEmpty(callId, "callId");

            AssertJoined("end call");

            lock (audioCallLock)
            {
                // Call IDs are compared case-insensitively. Ending an unknown or inactive ID
                // throws rather than being ignored.
                if (audioCall == null || !callId.Equals(audioCall.Id, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException(string.Format("Cannot end call with ID '{0}' as it is not the active call in this multiparty.", callId));
                }

                // The field is cleared and the handlers removed before Dispose. As a result, a
                // CallEnded event the call raises while being disposed is not forwarded, and this
                // locally ended call does not trigger OnAudioCallEnded.
                var currentCall = audioCall;
                audioCall = null;
                UnregisterEventHandlers(currentCall);

                currentCall.Dispose();
            }
        }

        /// <summary>
        /// Sends an SDP answer for the specified audio call in this multiparty conversation.
        /// </summary>
        /// <param name="callId"></param>
        /// <param name="answer"></param>
        /// <returns></returns>
        public Task SendCallAnswerAsync(string callId, string answer)
        {
            // Uses the same active-call check as EndCall. The SDP answer is passed to the active
            // call, and its task is returned without being awaited.
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(answer, "answer");

            AssertJoined("send call answer");

            lock (audioCallLock)
            {
                if (audioCall == null || !callId.Equals(audioCall.Id, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException(string.Format("Cannot send answer to the call with ID '{0}' as it is not the active call in this multiparty.", callId));
                }

                return audioCall.SendAnswerAsync(answer);
            }
        }

        /// <summary>
        /// Renegotiates a query for change in existing audio call in this multiparty conversation.
        /// </summary>
        /// <param name="callId"></param>
        /// <param name="initialOffer"></param>
        /// <returns></returns>
        public Task RenegotiateCallAsync(string callId, string initialOffer)
        {
            // Uses the same active-call check as EndCall. The new offer goes to the active call,
            // and its task is returned without being awaited.
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(initialOffer, "initialOffer");

            AssertJoined("renegotiate call");

            lock (audioCallLock)
            {
                if (audioCall == null || !callId.Equals(audioCall.Id, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException(string.Format("Cannot renegotiate call with ID '{0}' as it is not the active call in this multiparty.", callId));
                }

                return audioCall.RenegotiateAsync(initialOffer);
            }
        }

        #endregion Relaying audio call methods

        /// <summary>
        /// Attempts to declare this multiparty conversation as closed.
        /// </summary>
        /// <returns>A boolean indicating whether the conversation was declared as ended.</returns>
        public bool TryClose()
        {
            // A local close is recorded with the ClosedLocally reason. It returns false when Ended
            // is not allowed: from Idle, from Ended or from Disposed.
            return TrySetAsEnded(MultipartyChatEndedReason.ClosedLocally);
        }

        #region IDisposable implementation

        /// <summary>
        /// Ends and releases all resources held by this multiparty conversation instance.
        /// </summary>
        public void Dispose()
        {
            // Pending message and composing operations are cancelled before the state check, so
            // even a repeated Dispose cancels them again.
            messageAsyncOperationBuffer.CancelAll(true);

            // Every state in the table lists Disposed as a target, and Disposed lists none, so
            // this returns early only once the instance is already disposed.
            if (!stateMachine.Transition(MultipartyConversationState.Disposed))
            {
                return;
            }

            // The handler is removed only after the Disposed transition, so that transition is
            // still counted and re-raised as StateChanged.
            stateMachine.StateChanged -= OnStateChanged;
            remoteComposingStateNotifier.RemoteComposingStateChanged -= OnComposingStateChanged;

            // Queued inbound conference joins are cancelled next. CleanUp then unhooks the
            // handlers, cancels invitations, drops the audio call and starts terminating the
            // conversation without waiting for it.
            multipartyStateAsyncOperationBuffer.CancelAll(true);
            CleanUp();

            // CleanUp is async void but runs synchronously up to its await of TerminateAsync. The
            // handlers that use these managers are therefore already removed when the managers are
            // disposed.
            invitationManager.Dispose();

            conversationHistoryManager.Dispose();
        }

        #endregion IDisposable implementation

        #region Private utilities

        /// <summary>
        /// Gets the instant messaging call on the specified wrapped conversation and validates whether the call is in a 
        /// state in which it could be escalated.
        /// </summary>
        /// <param name="conversation"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">
        /// Thrown if the conversation has no calls, if the call is not in an idle state or has no flow associated.
        /// </exception>
        private static IWrappedInstantMessagingCall GetAndValidateCallForEscalating(IWrappedConversation conversation)
        {
            // Checks run in this order: a call exists, the call is Idle, it has a flow, and the
            // flow is Idle. The first failed check throws ArgumentException naming the bad state,
            // and only the conversation's first call is considered.
            AssertionHelper.NotNull(conversation, "conversation");

            var existingCall = conversation.Calls.FirstOrDefault();
            if (existingCall == null)
            {
                throw new ArgumentException("Cannot accept remote escalation on a conversation with no existing calls.");
            }

            if (existingCall.State != WrappedCallState.Idle)
            {
                throw new ArgumentException(string.Format("Cannot accept remote escalation on a conversation with a call in state '{0}'.", existingCall.State));
            }

            if (existingCall.Flow == null)
            {
                throw new ArgumentException("Cannot accept remote escalation on a conversation with a call with no existing flow.");
            }

            // The flow must also still be Idle because remote escalation moves this existing call
            // into the conference.
            if (existingCall.Flow.State != WrappedMediaFlowState.Idle)
            {
                throw new ArgumentException(string.Format("Cannot accept remote escalation on a conversation with a flow in state '{0}'.", existingCall.Flow.State));
            }

            return existingCall;
        }

        /// <summary>
        /// Gets the modalities from the specified media types.
        /// </summary>
        /// <param name="mediaTypes"></param>
        /// <returns></returns>
        private static SupportedChatModalities GetModalitiesFromMediaTypes(IEnumerable<string> mediaTypes)
        {
            // Builds the flags from media type names compared case-insensitively, ignoring types
            // it does not know. For example, a list holding WrappedMediaType.Message and an
            // unrelated type gives Message only, and an empty list gives None.
            var modalities = SupportedChatModalities.None;

            if (mediaTypes.Contains(WrappedMediaType.Message, StringComparer.OrdinalIgnoreCase))
            {
                modalities |= SupportedChatModalities.Message;
            }

            if (mediaTypes.Contains(WrappedMediaType.Audio, StringComparer.OrdinalIgnoreCase))
            {
                modalities |= SupportedChatModalities.Audio;
            }

            // The result can be Message, Audio, both, or None.
            return modalities;
        }

        /// <summary>
        /// Gets the modalities that are locally supported from the specified media types.
        /// </summary>
        /// <param name="mediaTypes"></param>
        /// <returns></returns>
        private SupportedChatModalities GetLocalModalitiesFromMediaTypes(IEnumerable<string> mediaTypes)
        {
            // Shared by invitation handling, and differs from GetModalitiesFromMediaTypes only in
            // the audio switch below.
            var modalities = GetModalitiesFromMediaTypes(mediaTypes);

            if (!isMultipartyAudioEnabled)
            {
                // Audio is masked out when multiparty audio is disabled, so Message|Audio becomes
                // Message and Audio alone becomes None.
                modalities &= ~SupportedChatModalities.Audio;
            }

            return modalities;
        }

        /// <summary>
        /// Performs accepting a remote escalation on this conversation.
        /// </summary>
        private async void DoAcceptRemoteEscalation()
        {
            // Joins the existing conference session with null options, so no initialization
            // strategy runs, then escalates the adopted call into the conference.
            try
            {
                await conversation.ConferenceSession.JoinAsync(null);
                Logger.Verbose("Handling successful joining of conference session for UCMA conversation '{0}' with session URI '{1}' as part of acecpting remote escalation for multiparty conversation '{2}' by escalating call '{3}'.", conversation.Id, conversation.ConferenceSession.ConferenceUri, MultipartyConversationId, instantMessagingCall.CallId);

                // The call was subscribed when it was adopted, so no new IM call is created here.
                await conversation.EscalateToConferenceAsync();
            }
            catch (InvalidOperationException exception)
            {
                // Failures are logged and end the multiparty. Nothing is rethrown because this
                // async void method has no caller to observe an exception.
                Logger.Error("Failed to accept remote escalation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' was invalid in the current state. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedOperationTimeoutException exception)
            {
                Logger.Error("Failed to accept remote escalation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' timed out. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedConferenceFailureException exception)
            {
                Logger.Error("Failed to accept remote escalation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedFailureRequestException exception)
            {
                Logger.Error("Failed to accept remote escalation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedOperationFailureException exception)
            {
                Logger.Error("Failed to accept remote escalation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedRealTimeException exception)
            {
                Logger.Error("Failed to accept remote escalation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (OperationCanceledException exception)
            {
                Logger.Error("Failed to accept remote escalation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }

            // This code runs after success and also after a handled failure. After a failure the
            // state is already Ended, which allows only Disposed, so TrySetAsJoined is refused and
            // only logs.
            var participants = GetMultipartyChatParticipants();
            Logger.Verbose("Handling completion of establishment of remotely escalated conferenced call for UCMA conversation '{0}' with session URI '{1}' and call ID '{2}' by declaring multiparty conversation '{3}' as joined with '{4}' participants.", conversation.Id, conversation.ConferenceSession.ConferenceUri, instantMessagingCall.CallId, MultipartyConversationId, participants.Count());
            TrySetAsJoined(participants);
        }

        /// <summary>
        /// Creates a new conference session for this multiparty.
        /// </summary>
        /// <returns></returns>
        private async Task JoinNewConferenceSessionAsync()
        {
            var conferenceJoinOptions = await conferenceInitializationStrategy.CreateConferenceJoinOptionsAsync();
            Logger.Verbose("Joining new conference session for multiparty conversation '{0}' with UCMA conversation '{1}' with conference join options '{2}' obtained from initialization strategy '{3}'.", MultipartyConversationId, conversation.Id, conferenceJoinOptions?.ToString() ?? "<none>", conferenceInitializationStrategy);
            try
            {
                // Invalid-state errors and timeouts are rethrown as plain
                // InvalidOperationException and TimeoutException, which the public entry paths
                // catch by those types. Other wrapped exceptions pass through unchanged.
                await conversation.ConferenceSession.JoinAsync(conferenceJoinOptions);
            }
            catch (InvalidOperationException exception)
            {
                throw new InvalidOperationException(
                    "Failed to establish multiparty conversation as the operation to join the conference session is invalid in the current state. See the inner exception for details.",
                    exception);
            }
            catch (WrappedOperationTimeoutException exception)
            {
                throw new TimeoutException(
                    "Failed to establish multiparty conversation as the operation to join the conference session timed out. See the inner exception for details.",
                    exception);
            }

            Logger.Verbose("Continuing initialization of multiparty conversation '{0}' by initializing conference session with URI '{1}' for UCMA conversation '{2}' with initialization strategy '{3}'.", MultipartyConversationId, conversation.ConferenceSession.ConferenceUri, conversation.Id, conferenceInitializationStrategy);
            // Conference properties are initialized only after the session is joined. The
            // multiparty ID is passed to the initialization strategy.
            await conferenceInitializationStrategy.InitializeConferencePropertiesAsync(
                MultipartyConversationId,
                conversation.ConferenceSession);
        }

        /// <summary>
        /// Establishes a conferenced multiparty going through the following steps:
        /// 
        /// 1. Join the conference session
        /// 2. Escalate the call to the conference
        /// </summary>
        /// <returns></returns>
        private async Task EstablishNewConferenceWithExistingImCallAsync()
        {
            // Used only by local escalation when an existing call is present. That call was
            // subscribed when it was adopted.
            await JoinNewConferenceSessionAsync();
            Logger.Verbose("Handling successful joining of new conference session for UCMA conversation '{0}' with session URI '{1}' as part of establishing multiparty conversation '{2}' by escalating call '{3}'.", conversation.Id, conversation.ConferenceSession.ConferenceUri, MultipartyConversationId, instantMessagingCall.CallId);
            try
            {
                // Escalation moves the conversation's existing call into the conference. Errors
                // are translated the same way as in JoinNewConferenceSessionAsync.
                await conversation.EscalateToConferenceAsync();
            }
            catch (InvalidOperationException exception)
            {
                throw new InvalidOperationException(
                    "Failed to establish multiparty conversation as the operation to escalate the instant messaging call is invalid in the current state. See the inner exception for details.",
                    exception);
            }
            catch (WrappedOperationTimeoutException exception)
            {
                throw new TimeoutException(
                    "Failed to establish multiparty conversation as the operation to escalate the instant messaging call timed out. See the inner exception for details.",
                    exception);
            }
        }

        /// <summary>
        /// Establishes a conferenced multiparty going through the following steps:
        /// 
        /// 1. Join the conference session
        /// 2. Establish a new call
        /// </summary>
        /// <returns></returns>
        private async Task<InboundConferenceSessionJoinedStatus> EstablishInboundConferenceWithNewImCallAsync()
        {
            InboundConferenceSessionJoinedStatus conferenceSessionJoinedStatus;
            try
            {
                // The join runs through multipartyStateAsyncOperationBuffer, which Dispose
                // cancels. It receives the conversation-state provider that
                // OnConversationStateChanged also consults, where any event the provider reports
                // as already handled is skipped. It also receives the state provider whose join
                // task the lobby-exit handling awaits.
                conferenceSessionJoinedStatus = await multipartyStateAsyncOperationBuffer.EnqueueAsync(
                    multipartyChatJoinAsyncOperationFactory.CreateJoinInboundConferenceSessionAsyncOperation(conversationStateChangedEventReceivalProvider,
                        conversation, joinMultipartyConversationStateProvider, MultipartyConversationId));
            }
            catch (InvalidOperationException exception)
            {
                throw new InvalidOperationException(
                    "Failed to establish multiparty conversation as the operation to join the conference session is invalid in the current state. See the inner exception for details.",
                    exception);
            }
            catch (WrappedOperationTimeoutException exception)
            {
                throw new TimeoutException(
                    "Failed to establish multiparty conversation as the operation to join the conference session timed out. See the inner exception for details.",
                    exception);
            }

            // Any status other than Joined, such as InLobby, returns before an IM call is created.
            // The lobby completion path creates the call later.
            if (conferenceSessionJoinedStatus != InboundConferenceSessionJoinedStatus.Joined)
            {
                Logger.Verbose("Handling completion of conference session join for UCMA conversation '{0}' with joined status '{1}' and session URI '{2}' as part of establishing multiparty conversation '{3}' by deferring creation and establishing of call.", conversation.Id, conferenceSessionJoinedStatus, conversation.ConferenceSession.ConferenceUri, MultipartyConversationId);
                return conferenceSessionJoinedStatus;
            }

            Logger.Verbose("Handling successful joining of conference session for UCMA conversation '{0}' with session URI '{1}' as part of establishing multiparty conversation '{2}' by creating and establishing call.", conversation.Id, conversation.ConferenceSession.ConferenceUri, MultipartyConversationId);
            await EstablishNewImCallAsync();
            return conferenceSessionJoinedStatus;
        }

        /// <summary>
        /// Establishes a conferenced multiparty going through the following steps:
        /// 
        /// 1. Join the conference session
        /// 2. Establish a new call
        /// </summary>
        /// <returns></returns>
        private async Task EstablishNewConferenceWithNewImCallAsync()
        {
            // Used by CreateAsync and by local escalation when the private conversation has no
            // call.
            await JoinNewConferenceSessionAsync();
            Logger.Verbose("Handling successful joining of new conference session for UCMA conversation '{0}' with session URI '{1}' as part of establishing multiparty conversation '{2}' by creating and establishing call.", conversation.Id, conversation.ConferenceSession.ConferenceUri, MultipartyConversationId);
            await EstablishNewImCallAsync();
        }

        /// <summary>
        /// Establishes a new instant messaging call in the conversation for receiving instant messages.
        /// </summary>
        /// <returns></returns>
        private async Task EstablishNewImCallAsync()
        {
            try
            {
                // The new call replaces instantMessagingCall and is subscribed before
                // EstablishAsync. Its flow configuration request therefore reaches
                // OnInstantMessagingFlowConfigurationRequested, which attaches the flow handlers.
                instantMessagingCall = conversation.CreateInstantMessagingCall();
                RegisterEventHandlers(instantMessagingCall);
                // A failure to establish the call leaves the new call stored in the field. Errors
                // are translated to InvalidOperationException or TimeoutException as elsewhere.
                await instantMessagingCall.EstablishAsync();
            }
            catch (InvalidOperationException exception)
            {
                throw new InvalidOperationException(
                    "Failed to establish multiparty conversation as the operation to establish the instant messaging call is invalid in the current state. See the inner exception for details.",
                    exception);
            }
            catch (WrappedOperationTimeoutException exception)
            {
                throw new TimeoutException(
                    "Failed to establish multiparty conversation as the operation to establish the instant messaging call timed out. See the inner exception for details.",
                    exception);
            }
        }

        /// <summary>
        /// Forces a clean-up of any resources allocated to this instance.
        /// </summary>
        private async void CleanUp()
        {
            // All synchronous steps finish, in this order, before the only await, so callers such
            // as Dispose can rely on them being complete when CleanUp returns.
            UnregisterEventHandlers();

            // Pending invitations are cancelled so their tasks stop once this multiparty is being
            // torn down.
            invitationManager.CancelAllInvitations();

            // Releases the audio call under its lock without raising CallEnded. Only
            // OnStateChanged and OnAudioCallEnded raise that event.
            CleanUpAudioCall();

            // Terminating the conversation may take time depending on the backing middleware implementation. Termination
            // should continue in the background once all of the more expedient resources have been cleaned up.
            await (conversation?.TerminateAsync() ?? Task.FromResult<object>(null));
        }

        /// <summary>
        /// Registers event handlers for the given conversation.
        /// </summary>
        /// <param name="newConversation"></param>
        private void RegisterEventHandlers(IWrappedConversation newConversation)
        {
            // Called once, through SetConversation. UnregisterEventHandlers() removes the same set
            // of handlers.
            AssertionHelper.NotNull(newConversation, "newConversation");

            newConversation.StateChanged += OnConversationStateChanged;
            // Subscribing to the IM MCU session is how an IM block-all change reaches
            // OnInstantMessagingMcuSessionPropertiesChanged.
            newConversation.ConferenceSession.InstantMessagingMcuSession.PropertiesChangedEvent += OnInstantMessagingMcuSessionPropertiesChanged;
            newConversation.ParticipantPropertiesChanged += OnParticipantPropertiesChanged;
            newConversation.RemoteParticipantAttendanceChanged += OnRemoteParticipantAttendanceChanged;

            // The audio/video MCU session may be absent. In that case participant endpoint changes
            // are not observed, and mute lookups return false.
            var audioVideoMcuSession = newConversation.ConferenceSession.AudioVideoMcuSession;
            if (audioVideoMcuSession != null)
            {
                audioVideoMcuSession.ParticipantEndpointPropertiesChanged += OnParticipantEndpointPropertiesChanged;
            }
        }

        /// <summary>
        /// Registers event handlers for the given call.
        /// </summary>
        /// <param name="call"></param>
        private void RegisterEventHandlers(IWrappedInstantMessagingCall call)
        {
            AssertionHelper.NotNull(call, "call");

            // Call state changes are only logged. The flow configuration request is what attaches
            // flow handlers for newly created calls.
            call.StateChanged += OnCallStateChanged;
            call.InstantMessagingFlowConfigurationRequested += OnInstantMessagingFlowConfigurationRequested;
        }

        /// <summary>
        /// Registers event handlers for the specified audio call.
        /// </summary>
        /// <param name="call"></param>
        private void RegisterEventHandlers(IRelayingAudioCall call)
        {
            AssertionHelper.NotNull(call, "call");

            // Offer, answer and ended events are forwarded to subscribers.
            // UnregisterEventHandlers(IRelayingAudioCall) removes these three.
            call.CallOfferReceived += OnAudioCallOfferReceived;
            call.CallAnswerReceived += OnAudioCallAnswerReceived;
            call.CallEnded += OnAudioCallEnded;
        }

        /// <summary>
        /// Sets the conversation on this instance and sets up handlers.
        /// </summary>
        /// <param name="newConversation"></param>
        private void SetConversation(IWrappedConversation newConversation)
        {
            // Each entry path calls this once, inside its lambda for the transition out of Idle.
            // Since no state returns to Idle, the conversation is set at most once per instance.
            AssertionHelper.NotNull(newConversation, "newConversation");

            conversation = newConversation;
            RegisterEventHandlers(newConversation);
        }

        /// <summary>
        /// Registers event handlers for the given flow.
        /// </summary>
        /// <param name="instantMessagingFlow"></param>
        private void RegisterEventHandlers(IWrappedInstantMessagingFlow instantMessagingFlow)
        {
            AssertionHelper.NotNull(instantMessagingFlow, "instantMessagingFlow");

            // Flow termination ends the multiparty, received messages are archived and raised, and
            // composing changes go to the composing strategy.
            instantMessagingFlow.StateChanged += OnFlowStateChanged;
            instantMessagingFlow.MessageReceived += OnFlowMessageReceived;
            instantMessagingFlow.RemoteComposingStateChanged += OnRemoteComposingStateChanged;
        }

        /// <summary>
        /// Unregisters event handlers from the given instant messaging call.
        /// </summary>
        /// <param name="call"></param>
        private void UnregisterEventHandlers(IWrappedInstantMessagingCall call)
        {
            AssertionHelper.NotNull(call, "call");

            // Also asks the call to drop its own handlers, then unsubscribes from the flow when
            // one exists.
            call.InstantMessagingFlowConfigurationRequested -= OnInstantMessagingFlowConfigurationRequested;

            call.UnregisterEventHandlers();

            // A call that never received a flow has nothing more to unsubscribe.
            if (call.Flow == null)
            {
                return;
            }

            UnregisterEventHandlers(call.Flow);
        }

        /// <summary>
        /// Unregisters event handlers from the given audio call.
        /// </summary>
        /// <param name="call"></param>
        private void UnregisterEventHandlers(IRelayingAudioCall call)
        {
            AssertionHelper.NotNull(call, "call");

            call.CallOfferReceived -= OnAudioCallOfferReceived;
            call.CallAnswerReceived -= OnAudioCallAnswerReceived;
            call.CallEnded -= OnAudioCallEnded;
        }

        /// <summary>
        /// Unregisters event handlers from the given instant messaging flow.
        /// </summary>
        /// <param name="instantMessagingFlow"></param>
        private void UnregisterEventHandlers(IWrappedInstantMessagingFlow instantMessagingFlow)
        {
            AssertionHelper.NotNull(instantMessagingFlow, "instantMessagingFlow");

            // The flow is asked to release its own handlers first, then this instance's three
            // subscriptions are removed.
            instantMessagingFlow.UnregisterEventHandlers();
            instantMessagingFlow.StateChanged -= OnFlowStateChanged;
            instantMessagingFlow.MessageReceived -= OnFlowMessageReceived;
            instantMessagingFlow.RemoteComposingStateChanged -= OnRemoteComposingStateChanged;
        }

        /// <summary>
        /// Unregisters event handlers from all current objects referenced by this instance.
        /// </summary>
        private void UnregisterEventHandlers()
        {
            // Each part is null-checked because cleanup can run before an entry path has set it,
            // for example when Dispose is called from Idle.
            if (conversation != null)
            {
                conversation.UnregisterEventHandlers();
                conversation.StateChanged -= OnConversationStateChanged;
                conversation.RemoteParticipantAttendanceChanged -= OnRemoteParticipantAttendanceChanged;
                conversation.ParticipantPropertiesChanged -= OnParticipantPropertiesChanged;
                conversation.ConferenceSession.InstantMessagingMcuSession.PropertiesChangedEvent -= OnInstantMessagingMcuSessionPropertiesChanged;

                var audioVideoMcuSession = conversation.ConferenceSession.AudioVideoMcuSession;
                if (audioVideoMcuSession != null)
                {
                    audioVideoMcuSession.ParticipantEndpointPropertiesChanged -= OnParticipantEndpointPropertiesChanged;
                }
            }

            // An invitation exists only on the incoming path, and so does its AutoAcceptNeeded
            // subscription.
            if (invitation != null)
            {
                invitation.UnregisterEventHandlers();
                invitation.AutoAcceptNeeded -= OnAutoAcceptNeeded;
            }

            // Only the current IM call is unsubscribed, together with its flow if it has one.
            if (instantMessagingCall != null)
            {
                UnregisterEventHandlers(instantMessagingCall);
            }
        }

        /// <summary>
        /// Responds to notification that properties for a participant endpoint have changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="wrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs"></param>
        private void OnParticipantEndpointPropertiesChanged(object sender, WrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs wrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs)
        {
            //Get the remote participant from this participant endpoint
            var remoteParticipant = wrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs.ParticipantEndpoint.RemoteParticipant;

            //Get the remote participant details
            var remoteParticipantId = ChatIdHelper.NormalizeAndValidate(
                sipUriParser.ExtractUserAtHost(remoteParticipant.Uri),
                ChatType.Private);
            // Modalities come from the participant's active media types, while the mute flag comes
            // from the endpoint properties carried by the event.
            var remoteParticipantModalities = GetModalitiesFromMediaTypes(remoteParticipant.ActiveMediaTypes);

            //Raise the modalities changed event
            EventUtilities.SafeRaise(this, ref ParticipantModalitiesChanged, new MultipartyChatParticipantModalitiesChangedEventArgs(
                MultipartyConversationId,
                remoteParticipantId,
                remoteParticipantModalities,
                wrappedAudioVideoMcuParticipantEndpointPropertiesChangedEventArgs.ParticipantEndpointProperties.IsAudioMuted));
        }

        /// <summary>
        /// Responds to notification that properties for a participant in this conversation have changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="wrappedPropertiesChangedEventArgs"></param>
        private void OnParticipantPropertiesChanged(object sender, WrappedParticipantPropertiesChangedEventArgs wrappedPropertiesChangedEventArgs)
        {
            // The participant URI becomes a normalized private chat ID through user@host
            // extraction. Mute is looked up through the audio/video MCU and is false when there is
            // no audio endpoint or MCU session.
            var remoteParticipantId = ChatIdHelper.NormalizeAndValidate(
                sipUriParser.ExtractUserAtHost(wrappedPropertiesChangedEventArgs.ConversationParticipant.Uri),
                ChatType.Private);
            var remoteParticipantModalities = GetModalitiesFromMediaTypes(wrappedPropertiesChangedEventArgs.ConversationParticipant.ActiveMediaTypes);

            EventUtilities.SafeRaise(this, ref ParticipantModalitiesChanged, new MultipartyChatParticipantModalitiesChangedEventArgs(
                MultipartyConversationId,
                remoteParticipantId,
                remoteParticipantModalities,
                GetIsAudioMuted(wrappedPropertiesChangedEventArgs.ConversationParticipant)));
        }

        /// <summary>
        /// Responds to notification that the composing state has changed remotely.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="composingStateChangedEventArgs"></param>
        private void OnRemoteComposingStateChanged(object sender, WrappedComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            // Raw per-participant composing changes from the flow are handed to the strategy. This
            // class raises RemoteComposingStateChanged only from the notifier's event, in
            // OnComposingStateChanged.
            Logger.Verbose("Handling notification of remote composing state change for UCMA conversation '{0}' in multiparty conversation '{1}'.", conversation.Id, MultipartyConversationId);
            remoteComposingStateStrategy.HandleRemoteComposingStateChange(composingStateChangedEventArgs.Participant.Uri, composingStateChangedEventArgs.ComposingState);
        }

        /// <summary>
        /// Responds to notification that the remote composing state has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="composingStateChangedEventArgs"></param>
        private void OnComposingStateChanged(object sender, ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            // The notifier's arguments are forwarded unchanged. This handler is subscribed for the
            // instance's whole life until Dispose.
            Logger.Verbose("Raising remote composing state changed event in conversation '{0}' with new composing state '{1}'.", MultipartyConversationId, composingStateChangedEventArgs.IsComposing);
            EventUtilities.SafeRaise(this, ref RemoteComposingStateChanged, composingStateChangedEventArgs);
        }

        /// <summary>
        /// Responds to notification that auto-accept is required for the invitation received for this instance.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="autoAcceptNeededEventArgs"></param>
        private void OnAutoAcceptNeeded(object sender, WrappedAutoAcceptNeededEventArgs autoAcceptNeededEventArgs)
        {
            // This is the deferred auto-accept path. AutoAcceptIncomingInvitation checks the state
            // itself, so an event arriving after JoinAsync has started is ignored.
            Logger.Verbose("Handling notification of immediate auto-accept requirement for UCMA conversation '{0}' in multiparty conversation '{1}' by beginning auto-accepting.", conversation.Id, MultipartyConversationId);

            AutoAcceptIncomingInvitation();
        }

        /// <summary>
        /// Accepts an incoming invitation and joins the conference, given that the conversation state has transitioned to <see cref="MultipartyConversationState.Incoming"/>.
        /// </summary>
        private async void AutoAcceptIncomingInvitation()
        {
            try
            {
                // AutoJoining is allowed only from Incoming. If JoinAsync has already moved the
                // state to Joining, or the auto-accept trigger fires twice, this returns without
                // doing anything.
                if (!stateMachine.Transition(MultipartyConversationState.AutoJoining))
                {
                    Logger.Verbose("Abandoning auto-accepting incoming invitation for multiparty conversation '{0}' as the current state is '{1}'.", MultipartyConversationId, State);
                    return;
                }

                // As in JoinAsync, accept failures of the wrapped kinds are logged and swallowed,
                // so the conference join is still attempted.
                await SafeAcceptInvitationAsync();

                Logger.Verbose("Handling completion of auto-accepting incoming invitation to multiparty with ID '{0}' by establishing a conference session for conversation '{1}'.", MultipartyConversationId, conversation.Id);
                // The join returns InLobby before any IM call exists, or Joined once a new IM call
                // is established.
                var conferenceSessionJoinedStatus = await EstablishInboundConferenceWithNewImCallAsync();

                switch (conferenceSessionJoinedStatus)
                {
                    case InboundConferenceSessionJoinedStatus.InLobby:
                        Logger.Verbose("Handling establishment of conferenced session to the lobby for conversation '{0}' by declaring multiparty conversation '{1}' as in lobby.", conversation.Id, MultipartyConversationId);
                        // Unlike JoinAsync, a refused InLobby transition is only logged, because
                        // no caller awaits this method.
                        if (!stateMachine.Transition(MultipartyConversationState.InLobby))
                        {
                            Logger.Verbose("Ignoring failure to declare multiparty conversation '{0}' as in lobby. The current state is '{1}'.", MultipartyConversationId, stateMachine.State);
                        }
                        break;

                    case InboundConferenceSessionJoinedStatus.Joined:
                        var participants = GetMultipartyChatParticipants();
                        Logger.Verbose("Handling completion of establishment of new conferenced call for UCMA conversation '{0}' with session URI '{1}' and call ID '{2}' by declaring multiparty conversation '{3}' as joined with '{4}' participants.", conversation.Id, conversation.ConferenceSession.ConferenceUri, instantMessagingCall.CallId, MultipartyConversationId, participants.Count());

                        // Auto-joining marks new messages as missed, whereas JoinAsync marks all
                        // messages as not missed.
                        conversationHistoryManager.SetNewMessagesAsMissed();

                        TrySetAsJoined(participants);
                        break;

                    default:
                        Logger.Error("Handling completion of establishment of new conferenced call for UCMA conversation '{0}' and call ID '{1}' with unknown result '{2}' by declaring multiparty conversation '{3}' as ended.", conversation.Id, instantMessagingCall.CallId, conferenceSessionJoinedStatus, MultipartyConversationId);
                        // An unrecognized status ends the multiparty. This path has no exception
                        // to throw and no caller to report to.
                        TrySetAsEnded(MultipartyChatEndedReason.Ended);
                        break;
                }
            }
            catch (OperationCanceledException exception)
            {
                // Every failure is logged and ends the multiparty. OperationCanceledException is
                // caught first, and since TaskCanceledException derives from it, cancellation from
                // the state buffer is covered as well.
                Logger.Error("Failed to auto-accept incoming invitation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' was canceled. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to auto-accept incoming invitation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' was invalid in the current state. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (TimeoutException exception)
            {
                Logger.Error("Failed to auto-accept incoming invitation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' timed out. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedConferenceFailureException exception)
            {
                Logger.Error("Failed to auto-accept incoming invitation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedFailureRequestException exception)
            {
                Logger.Error("Failed to auto-accept incoming invitation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedFailureResponseException exception)
            {
                Logger.Error("Failed to auto-accept incoming invitation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedOperationFailureException exception)
            {
                Logger.Error("Failed to auto-accept incoming invitation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedRealTimeException exception)
            {
                Logger.Error("Failed to auto-accept incoming invitation for multiparty conversation '{0}' as the operation to establish a conferenced call in UCMA conversation '{1}' failed. See the exception for details. The conversation will be declared ended.", exception, MultipartyConversationId, conversation.Id);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
        }

        /// <summary>
        /// Accepts an incoming invitation, swallowing or logging any transient communication errors.
        /// </summary>
        /// <returns></returns>
        private async Task SafeAcceptInvitationAsync()
        {
            try
            {
                // Accept failures of these four wrapped kinds are logged and swallowed, so both
                // join paths continue to the conference join. Any other exception propagates to
                // the caller's catch ladder.
                await invitation.AcceptAsync();
            }
            catch (WrappedFailureResponseException exception)
            {
                Logger.Error("Cannot explicitly accept conference invitation for multiparty conversation '{0}' as the failed response was received from the server. See the exception for details.", exception, MultipartyConversationId);
            }
            catch (WrappedOperationTimeoutException exception)
            {
                Logger.Error("Cannot explicitly accept conference invitation for multiparty conversation '{0}' as the operation timed out. See the exception for details.", exception, MultipartyConversationId);
            }
            catch (WrappedOperationFailureException exception)
            {
                Logger.Error("Cannot explicitly accept conference invitation for multiparty conversation '{0}' as the operation failed. See the exception for details.", exception, MultipartyConversationId);
            }
            catch (WrappedRealTimeException exception)
            {
                Logger.Error("Cannot explicitly accept conference invitation for multiparty conversation '{0}' as there was an error communicating with the server. See the exception for details.", exception, MultipartyConversationId);
            }
        }

        /// <summary>
        /// Gets a collection representation of all participants in this multiparty chat based on the wrapped 
        /// UCMA conversation held by this instance.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<MultipartyChatParticipant> GetMultipartyChatParticipants()
        {
            // Remote participants come first, then the local participant. With two remote
            // participants the list holds three entries, the last being the local user.
            var multipartyChatParticipants = conversation.RemoteParticipants
                .Concat(conversation.LocalParticipant.ToEnumerable())
                .Select(GetMultipartyChatParticipant);
            // ToList takes a snapshot. Callers that enumerate twice, counting for the log and then
            // building metadata, therefore see one consistent list and do not repeat the mute
            // lookups.
            return multipartyChatParticipants.ToList();
        }

        /// <summary>
        /// Gets the representation of a <see cref="MultipartyChatParticipant"/> from the 
        /// specified <see cref="IWrappedConversationParticipant"/>.
        /// </summary>
        /// <param name="conversationParticipant"></param>
        /// <returns></returns>
        private MultipartyChatParticipant GetMultipartyChatParticipant(IWrappedConversationParticipant conversationParticipant)
        {
            // Used for every participant, local and remote, when a participant list is built.
            AssertionHelper.NotNull(conversationParticipant, "conversationParticipant");

            var isAudioMuted = GetIsAudioMuted(conversationParticipant);

            // Unlike the event handlers, the ID here is the user@host string extracted from the
            // URI, without ChatIdHelper normalization.
            return new MultipartyChatParticipant(
                sipUriParser.ExtractUserAtHost(conversationParticipant.Uri),
                conversationParticipant.DisplayName,
                GetModalitiesFromMediaTypes(conversationParticipant.ActiveMediaTypes),
                isAudioMuted);
        }

        /// <summary>
        /// Gets a boolean value indicating whether the audio from a participant in this multiparty conversation is muted.
        /// </summary>
        /// <param name="conversationParticipant"></param>
        /// <returns></returns>
        private bool GetIsAudioMuted(IWrappedConversationParticipant conversationParticipant)
        {
            // Only the first endpoint whose active media types include Audio is considered. Other
            // endpoints of the same participant do not affect the result.
            var participantEndpoint = conversationParticipant
                .GetParticipantEndpoints()
                .FirstOrDefault(p => p.ActiveMediaTypes.Contains(WrappedMediaType.Audio));

            WrappedAudioVideoMcuParticipantEndpointProperties properties;
            var audioVideoMcuSession = conversation.ConferenceSession.AudioVideoMcuSession;
            // Returns false when there is no audio endpoint, no audio/video MCU session, or no
            // stored properties for the endpoint. Only when all three exist is IsAudioMuted read.
            return participantEndpoint != null &&
                   audioVideoMcuSession != null &&
                   audioVideoMcuSession.TryGetParticipantEndpointPropeties(participantEndpoint, out properties) &&
                   properties.IsAudioMuted;
        }

        /// <summary>
        /// Callback that handles notification when the UCMA conversation state changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="stateChangedEventArgs"></param>
        private async void OnConversationStateChanged(object sender, WrappedStateChangedEventArgs<WrappedConversationState> stateChangedEventArgs)
        {
            // Events the inbound join operation already consumed through the shared provider are
            // skipped, so the same conversation transition is not handled twice.
            if (conversationStateChangedEventReceivalProvider.NotifyEventReceived(stateChangedEventArgs))
            {
                Logger.Verbose("Ignoring notification of UCMA conversation state change from '{0}' to '{1}' for UCMA conversation '{2}' for multiparty conversation '{3}' as it has already been handled elsewhere.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.State, conversation.Id, MultipartyConversationId);
                return;
            }

            switch (stateChangedEventArgs.State)
            {
                case WrappedConversationState.Conferenced:
                    // Reaching Conferenced matters here only when coming from InLobby, which is
                    // the deferred lobby join whose IM call is created now. Any other route to
                    // Conferenced is only logged.
                    if (stateChangedEventArgs.PreviousState != WrappedConversationState.InLobby)
                    {
                        Logger.Verbose("Handling notification of UCMA conversation state change from '{0}' to '{1}' for UCMA conversation '{2}' for multiparty conversation '{3}' by taking no action.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.State, conversation.Id, MultipartyConversationId);
                        break;
                    }

                    Logger.Verbose("Handling notification of UCMA conversation state change from '{0}' to '{1}' for UCMA conversation '{2}' for multiparty conversation '{3}' by completing the operation to join the conference.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.State, conversation.Id, MultipartyConversationId);
                    CompleteJoiningConferenceFromLobby();
                    break;

                case WrappedConversationState.Idle:
                case WrappedConversationState.Terminated:
                    // Dropping from Conferencing to Idle or Terminated is only logged, and this
                    // handler does not end the multiparty for it.
                    if (stateChangedEventArgs.PreviousState == WrappedConversationState.Conferencing)
                    {
                        Logger.Verbose("Handling notification of UCMA conversation state change from '{0}' to '{1}' for UCMA conversation '{2}' for multiparty conversation '{3}' by taking no action.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.State, conversation.Id, MultipartyConversationId);
                        break;
                    }

                    // When the conversation leaves the lobby while an inbound join task exists,
                    // the task's result decides the reason. RejectedFromLobby gives UserDenied,
                    // and any other result gives Ended.
                    if (stateChangedEventArgs.PreviousState == WrappedConversationState.InLobby &&
                        joinMultipartyConversationStateProvider.InboundConferenceSessionJoinTask != null)
                    {
                        Logger.Verbose("Handling notification of UCMA conversation state change from '{0}' to '{1}' for UCMA conversation '{2}' for multiparty conversation '{3}' by attempting to resolve multiparty chat ended reason fro conference session join result.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.State, conversation.Id, MultipartyConversationId);
                        // This handler is async void, so awaiting the join task here lets the
                        // event return to its raiser while the end reason is resolved.
                        var conferenceSessionJoinResult = await joinMultipartyConversationStateProvider.InboundConferenceSessionJoinTask;

                        var multipartyChatEndedReason = conferenceSessionJoinResult == InboundConferenceSessionJoinResult.RejectedFromLobby
                            ? MultipartyChatEndedReason.UserDenied
                            : MultipartyChatEndedReason.Ended;

                        Logger.Verbose("Handling resolution of conference session join result for UCMA conversation '{0}' as '{1}' for multiparty conversation '{2}' by declaring multiparty conversation as ended with reason '{3}'.", conversation.Id, conferenceSessionJoinResult, MultipartyConversationId, multipartyChatEndedReason);
                        TrySetAsEnded(multipartyChatEndedReason);
                    }
                    else
                    {
                        // Otherwise the reason follows this instance's state. For example,
                        // Terminated while Incoming gives InvitationAbandoned, while InLobby gives
                        // UserDenied, and while Joined or in any other state gives Ended.
                        var currentState = stateMachine.State;
                        MultipartyChatEndedReason multipartyChatEndedReason;
                        switch (currentState)
                        {
                            case MultipartyConversationState.Incoming:
                                multipartyChatEndedReason = MultipartyChatEndedReason.InvitationAbandoned;
                                break;

                            case MultipartyConversationState.InLobby:
                                multipartyChatEndedReason = MultipartyChatEndedReason.UserDenied;
                                break;

                            default:
                                multipartyChatEndedReason = MultipartyChatEndedReason.Ended;
                                break;
                        }

                        Logger.Verbose("Handling notification of UCMA conversation state change from '{0}' to '{1}' for UCMA conversation '{2}' for multiparty conversation '{3}' in state '{4}' by declaring multiparty conversation as ended with reason '{5}'.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.State, conversation.Id, MultipartyConversationId, currentState, multipartyChatEndedReason);
                        // If the state does not allow Ended, for example when already Ended or
                        // Disposed, this only logs.
                        TrySetAsEnded(multipartyChatEndedReason);
                    }
                    break;

                default:
                    Logger.Verbose("Handling notification of UCMA conversation state change from '{0}' to '{1}' for UCMA conversation '{2}' for multiparty conversation '{3}' by taking no action.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.State, conversation.Id, MultipartyConversationId);
                    break;
            }
        }

        /// <summary>
        /// Completes the conference joining process when joining is deferred due to the conference session being idle.
        /// </summary>
        private async void CompleteJoiningConferenceFromLobby()
        {
            try
            {
                // Creates and establishes the IM call that
                // EstablishInboundConferenceWithNewImCallAsync deferred. The state then moves from
                // InLobby to Joined.
                await EstablishNewImCallAsync();

                var participants = GetMultipartyChatParticipants();
                TrySetAsJoined(participants);
            }
            catch (InvalidOperationException exception)
            {
                // Failures end the multiparty and are only logged, since no caller awaits this
                // async void method.
                Logger.Error("Failed to establish confererenced instant messaging call in UCMA conversation '{0}' for multiparty conversation '{1}'. See the exception for details. The conversation will be declared as ended.", exception, conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (TimeoutException exception)
            {
                Logger.Error("Failed to establish confererenced instant messaging call in UCMA conversation '{0}' for multiparty conversation '{1}'. See the exception for details. The conversation will be declared as ended.", exception, conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedOperationFailureException exception)
            {
                Logger.Error("Failed to establish confererenced instant messaging call in UCMA conversation '{0}' for multiparty conversation '{1}'. See the exception for details. The conversation will be declared as ended.", exception, conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedFailureResponseException exception)
            {
                Logger.Error("Failed to establish confererenced instant messaging call in UCMA conversation '{0}' for multiparty conversation '{1}'. See the exception for details. The conversation will be declared as ended.", exception, conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            catch (WrappedRealTimeException exception)
            {
                Logger.Error("Failed to establish confererenced instant messaging call in UCMA conversation '{0}' for multiparty conversation '{1}'. See the exception for details. The conversation will be declared as ended.", exception, conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
        }

        /// <summary>
        /// Callback that handles notification when an instant messaging flow configuration request is received.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="instantMessagingFlowConfigurationRequestedEventArgs"></param>
        private void OnInstantMessagingFlowConfigurationRequested(object sender, WrappedInstantMessagingFlowConfigurationRequestedEventArgs instantMessagingFlowConfigurationRequestedEventArgs)
        {
            Logger.Verbose("Handling notification of call flow configuration request for multiparty conference '{0}' by attaching flow event handlers.", MultipartyConversationId);
            // Flow handlers for new calls are attached here, because the flow is handed over in
            // this event and not when the call is created.
            RegisterEventHandlers(instantMessagingFlowConfigurationRequestedEventArgs.Flow);
        }

        /// <summary>
        /// Callback that handles notification when instant messaging MCU session instant messaging properties change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="instantMessagingMcuSessionPropertiesChangedEventArgs"></param>
        private void OnInstantMessagingMcuSessionPropertiesChanged(object sender, WrappedInstantMessagingMcuSessionPropertiesChangedEventArgs instantMessagingMcuSessionPropertiesChangedEventArgs)
        {
            // Block-all Enabled means instant messages are blocked in the conference. Every other
            // value is treated as not blocked.
            var instantMessagingBlockAll = instantMessagingMcuSessionPropertiesChangedEventArgs.InstantMessagingMcuSessionProperties.InstantMessagingBlockAllMode;

            // With audio enabled, blocking IM only toggles the Message flag and never ends the
            // multiparty, and every properties change raises ActiveModalitiesChanged. For example,
            // Message|Audio becomes Audio when block-all is Enabled, and Message is added back
            // otherwise.
            if (isMultipartyAudioEnabled)
            {
                // If the IM block all mode is enabled then we are no longer engaged in a multiparty chat and
                // therefore should de-activate the text modality
                activeModalities = instantMessagingBlockAll == WrappedInstantMessagingBlockAllMode.Enabled
                    ? activeModalities & ~SupportedChatModalities.Message
                    : activeModalities | SupportedChatModalities.Message;

                Logger.Verbose("Handling notification of instant messaging MCU session properties change for conference session '{0}' in UCMA conversation '{1}' for multiparty conversation '{2}' by raising active modalities changed as the instant messaging block all model is '{3}'.", conversation.ConferenceSession.ConferenceUri, conversation.Id, MultipartyConversationId, instantMessagingBlockAll);
                EventUtilities.SafeRaise(this, ref ActiveModalitiesChanged, new MultipartyChatActiveModalitiesChangedEventArgs(
                    MultipartyConversationId,
                    activeModalities));

                return;
            }

            // Without audio, only block-all Enabled matters, and it ends the multiparty. Other
            // values are ignored and raise no event.
            if (instantMessagingBlockAll != WrappedInstantMessagingBlockAllMode.Enabled)
            {
                Logger.Verbose("Ignoring notification of MCU session properties change for instant messaging MCU in conference session '{0}' in UCMA conversation '{1}' for multiparty conversation '{2}' as the instant messaging block all mode is '{3}'.", conversation.ConferenceSession.ConferenceUri, conversation.Id, MultipartyConversationId, instantMessagingBlockAll);
                return;
            }

            Logger.Verbose("Handling notification of MCU session properties change for instant messaging MCU in conference session '{0}' in UCMA conversation '{1}' for multiparty conversation '{2}' by declaring multiparty conversation as ended.", conversation.ConferenceSession.ConferenceUri, conversation.Id, MultipartyConversationId, instantMessagingBlockAll);
            // If Ended is refused, because the conversation is still Idle, already Ended or
            // Disposed, CleanUp is skipped. Otherwise conversation termination starts here without
            // waiting for Dispose.
            if (!TrySetAsEnded(MultipartyChatEndedReason.Ended))
            {
                return;
            }

            Logger.Verbose("Cleaning up and terminating multiparty conversation '{0}' as it has been declared as ended.", MultipartyConversationId);
            CleanUp();
        }

        /// <summary>
        /// Callback that handles notification that the state for an instant messaging call has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="callStateChangedEventArgs"></param>
        private void OnCallStateChanged(object sender, WrappedCallStateChangedEventArgs callStateChangedEventArgs)
        {
            // Call state changes are only logged. Ending is driven by the flow and conversation
            // state handlers instead.
            Logger.Verbose("Handling notification of call state change from '{0}' to '{1}' on call with ID '{2}' in UCMA conversation '{3}' for multiparty conversation '{4}' by taking no action.", callStateChangedEventArgs.PreviousState, callStateChangedEventArgs.State, instantMessagingCall.CallId ?? "<none>", conversation.Id, MultipartyConversationId);
        }

        /// <summary>
        /// Callback that handles notification that the state for an instant messaging flow has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="mediaFlowStateChangedEventArgs"></param>
        private void OnFlowStateChanged(object sender, WrappedMediaFlowStateChangedEventArgs mediaFlowStateChangedEventArgs)
        {
            // The sender identifies the flow whose call ID is logged. A sender of any other type
            // is ignored.
            var instantMessagingFlow = sender as IWrappedInstantMessagingFlow;
            if (instantMessagingFlow == null)
            {
                return;
            }

            // Any terminated IM flow ends the multiparty. Every other flow state is only logged.
            if (mediaFlowStateChangedEventArgs.State == WrappedMediaFlowState.Terminated)
            {
                Logger.Verbose("Handling notification of flow state change from '{0}' to '{1}' on call '{2}' in UCMA conversation '{3}' for multiparty conversation '{4}' by declaring conversation as ended.", mediaFlowStateChangedEventArgs.PreviousState, mediaFlowStateChangedEventArgs.State, instantMessagingFlow.Call.CallId, conversation.Id, MultipartyConversationId);
                TrySetAsEnded(MultipartyChatEndedReason.Ended);
            }
            else
            {
                Logger.Verbose("Handling notification of flow state change from '{0}' to '{1}' on call '{2}' in UCMA conversation '{3}' for multiparty conversation '{4}' by taking no action.", mediaFlowStateChangedEventArgs.PreviousState, mediaFlowStateChangedEventArgs.State, instantMessagingFlow.Call.CallId, conversation.Id, MultipartyConversationId);
            }
        }

        /// <summary>
        /// Callback that handles notification that a message has been received on the instant messaging flow for the current call.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="instantMessageReceivedEventArgs"></param>
        private void OnFlowMessageReceived(object sender, WrappedInstantMessageReceivedEventArgs instantMessageReceivedEventArgs)
        {
            var instantMessagingFlow = sender as IWrappedInstantMessagingFlow;
            if (instantMessagingFlow == null)
            {
                return;
            }

            Logger.Verbose("Beginning handling receipt of message on call '{0}' in UCMA conversation '{1}' for multiparty conversation '{2}'.", instantMessagingFlow.Call.CallId, conversation.Id, MultipartyConversationId);

            // The received counter counts every message, including empty ones that are dropped
            // just below.
            performanceCounterBundle.MultipartyMessagesReceivedCounter.Increment();
            var messageBody = instantMessageReceivedEventArgs.MessageData.GetMessageBodyString();

            // Null or empty bodies are dropped with a warning. They are neither archived nor
            // raised.
            if (string.IsNullOrEmpty(messageBody))
            {
                Logger.Warn("Ignoring receipt of empty message on call '{0}' in UCMA conversation '{1}' in multiparty conversation '{2}'.", instantMessagingFlow.Call.CallId, conversation.Id, MultipartyConversationId);
                return;
            }

            Logger.Verbose("Formatting received message body string of length '{0}' from user '{1}' on call '{2}' in UCMA conversation '{3}' in multiparty conversation '{4}'.", messageBody.Length, instantMessageReceivedEventArgs.Sender.Uri, instantMessagingFlow.Call.CallId, conversation.Id, MultipartyConversationId);
            // The formatter is chosen by the message's content type and then applied to the body
            // string.
            var messageContent = inboundMessageFormatterStrategy
                .GetFormatter(instantMessageReceivedEventArgs.ContentType)
                .Format(messageBody);

            // One timestamp serves as both the message ID time and the message time, so the two
            // agree. The ordering ID comes from the same provider that SendMessageAsync passes to
            // its send operation.
            var timestamp = timestampProvider.GetDateTimeOffset();
            var message = new Message(
                new InstantMessageId(timestamp, messageOrderingIdProvider.GetNextOrderingId(), null, 0L),
                ChatIdHelper.NormalizeAndValidate(
                    sipUriParser.ExtractUserAtHost(instantMessageReceivedEventArgs.Sender.Uri),
                    ChatType.Private),
                messageContent,
                timestamp.UtcDateTime);

            // The message is archived before MessageReceived is raised, so history already holds
            // it when subscribers react.
            conversationHistoryManager.ArchiveMessage(message);

            Logger.Verbose("Propagating message received with formatted message '{0}' from user '{1}' on call '{2}' in UCMA conversation '{3}' in multiparty conversation '{4}'.", message, instantMessageReceivedEventArgs.Sender.Uri, instantMessagingFlow.Call.CallId, conversation.Id, MultipartyConversationId);
            EventUtilities.SafeRaise(this, ref MessageReceived, new MessageReceivedEventArgs(MultipartyConversationId, message));
        }

        /// <summary>
        /// Callback that handles notification that the state machine controlling the multiparty has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="stateChangedEventArgs"></param>
        private void OnStateChanged(object sender, StateChangedEventArgs<MultipartyConversationState> stateChangedEventArgs)
        {
            // Both values are used below to decide which counters change.
            var previousState = stateChangedEventArgs.PreviousState;
            var newState = stateChangedEventArgs.NewState;

            switch (newState)
            {
                // Reaching Joined counts one active conversation and one join, plus one counter
                // for the entry path: Joining, Creating, EscalatingLocally or EscalatingRemotely.
                // Coming from InLobby or AutoJoining adds no path counter.
                case MultipartyConversationState.Joined:
                    performanceCounterBundle.MultipartyConversationsCounter.Increment();
                    performanceCounterBundle.MultipartyJoinsCounter.Increment();

                    switch (previousState)
                    {
                        case MultipartyConversationState.Joining:
                            performanceCounterBundle.MultipartyInvitationJoinsCounter.Increment();
                            break;

                        case MultipartyConversationState.Creating:
                            performanceCounterBundle.MultipartyCreationsCounter.Increment();
                            break;

                        case MultipartyConversationState.EscalatingLocally:
                            performanceCounterBundle.LocalMultipartyEscalationsCounter.Increment();
                            break;

                        case MultipartyConversationState.EscalatingRemotely:
                            performanceCounterBundle.RemoteMultipartyEscalationsCounter.Increment();
                            break;
                    }
                    break;

                case MultipartyConversationState.Incoming:
                    // Counted once per instance, since Incoming is reachable only from Idle.
                    performanceCounterBundle.MultipartyInvitationsReceivedCounter.Increment();
                    break;

                case MultipartyConversationState.InLobby:
                    // A join from Joining into the lobby counts the invitation join now, because
                    // the later step from InLobby to Joined has no path counter. For example,
                    // Joining to InLobby to Joined counts it exactly once.
                    if (previousState == MultipartyConversationState.Joining)
                    {
                        performanceCounterBundle.MultipartyInvitationJoinsCounter.Increment();
                    }
                    break;
            }

            // Leaving Joined for Ended or Disposed counts a leave and lowers the active
            // conversation count, balancing the increment made on entry to Joined.
            if (previousState == MultipartyConversationState.Joined)
            {
                performanceCounterBundle.MultipartyLeavesCounter.Increment();
                performanceCounterBundle.MultipartyConversationsCounter.Decrement();
            }

            // On Ended, any audio call is disposed under its lock, and CallEnded is raised
            // afterwards outside the lock. The ID is captured first because cleanup clears the
            // field.
            if (newState == MultipartyConversationState.Ended)
            {
                string callId = null;
                lock (audioCallLock)
                {
                    if (audioCall != null)
                    {
                        callId = audioCall.Id;
                        UnsafeCleanUpAudioCall(audioCall);
                    }
                }

                if (!string.IsNullOrEmpty(callId))
                {
                    // An end reason of Ended maps to EndedRemotely. ClosedLocally, UserDenied,
                    // InvitationAbandoned or missing metadata map to Unknown.
                    var callEndedReason = (stateChangedEventArgs.Metadata as MultipartyConversationEndedStateMetadata)?.EndedReason == MultipartyChatEndedReason.Ended
                        ? CallEndedReason.EndedRemotely
                        : CallEndedReason.Unknown;
                    Logger.Verbose("Raising call ended event for audio call '{0}' with reason '{1}' as the multiparty conversation '{2}' has ended.", callId, callEndedReason, MultipartyConversationId);
                    EventUtilities.SafeRaise(this, ref CallEnded, new CallEndedEventArgs(callId, callEndedReason));
                }
            }

            // Conversation, conference URI and call ID are null-guarded because a state can change
            // before an entry path sets them.
            Logger.Info(
                "Multiparty conversation state for '{0}' has changed from '{1}' to '{2}' with metadata '{3}'. The UCMA conversation ID is '{4}', the conference URI is '{5}' and the instant messaging call ID is '{6}'. The state change will be propagated.",
                MultipartyConversationId,
                stateChangedEventArgs.PreviousState,
                stateChangedEventArgs.NewState,
                stateChangedEventArgs.Metadata?.ToString() ?? "<none>",
                conversation?.Id ?? "<none>",
                string.IsNullOrEmpty(conversation?.ConferenceSession.ConferenceUri) ? "<none>" : conversation.ConferenceSession.ConferenceUri,
                instantMessagingCall?.CallId ?? "<none>");
            // Raised last, with the same previous state, new state and metadata, after all
            // internal bookkeeping for the transition is done.
            EventUtilities.SafeRaise(this, ref StateChanged, new StateChangedEventArgs<MultipartyConversationState>(stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState, stateChangedEventArgs.Metadata));
        }

        /// <summary>
        /// Callback that handles notification that the wrapped UCMA conversation has seen a change in attendance of remote participants.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="participantAttendanceChangedEventArgs"></param>
        private void OnRemoteParticipantAttendanceChanged(object sender, WrappedParticipantAttendanceChangedEventArgs participantAttendanceChangedEventArgs)
        {
            // An event with nothing added and nothing removed is ignored entirely, so it does not
            // even reach history.
            if (!participantAttendanceChangedEventArgs.Added.Any() && !participantAttendanceChangedEventArgs.Removed.Any())
            {
                Logger.Verbose("Ignoring remote participant attendance change in multiparty conversation '{0}' as there are no added or removed participants", MultipartyConversationId);
                return;
            }

            // Added participants are stored in history before the Conferenced check, so this
            // happens even before the conference is joined. Removed participants are not taken out
            // of history here.
            var addedParticipants = participantAttendanceChangedEventArgs.Added.ToList();
            foreach (var addedParticipant in addedParticipants)
            {
                conversationHistoryManager.AddOrUpdateParticipant(
                    addedParticipant.Uri,
                    addedParticipant.DisplayName);
            }

            // Counters and ParticipantsChanged apply only once the conversation is Conferenced.
            if (conversation.State != WrappedConversationState.Conferenced)
            {
                Logger.Verbose("Ignoring remote participant attendance change for '{0}' added and '{1}' removed participants in multiparty conversation '{2}' as the conference is not yet joined.", participantAttendanceChangedEventArgs.Added.Count(), participantAttendanceChangedEventArgs.Removed.Count(), MultipartyConversationId);
                return;
            }

            var removedParticipants = participantAttendanceChangedEventArgs.Removed.ToList();

            var addedParticipantCount = addedParticipants.Count;
            var removedParticipantCount = removedParticipants.Count;

            // The counters use the raw counts, before deduplication.
            performanceCounterBundle.RemoteMultipartyJoinsCounter.Increment(addedParticipantCount);
            performanceCounterBundle.RemoteMultipartyLeavesCounter.Increment(removedParticipantCount);

            Logger.Verbose("Handling remote participant attendance change in multiparty conversation '{0}' by notifying of '{1}' added and '{2}' removed participants.", MultipartyConversationId, addedParticipantCount, removedParticipantCount);
            // Each change is reported to the shared attendance provider, and changes it reports as
            // already received are dropped. ToList evaluates the filter once, so
            // NotifyEventReceived is called exactly once per added participant.
            var dedupeAddedParticipants = addedParticipants.Where(addedParticipant => !participantAttendanceChangedEventReceivalProvider.NotifyEventReceived(new MultipartyChatParticipantAttendanceChangedData(
                ChatIdHelper.NormalizeAndValidate(
                    sipUriParser.ExtractUserAtHost(addedParticipant.Uri),
                    ChatType.Private), MultipartyChatParticipantState.Joined))).ToList();

            // The same check applies to removed participants, using the Left state.
            var dedupeRemovedParticipants = removedParticipants.Where(removedParticipant => !participantAttendanceChangedEventReceivalProvider.NotifyEventReceived(new MultipartyChatParticipantAttendanceChangedData(
                ChatIdHelper.NormalizeAndValidate(
                    sipUriParser.ExtractUserAtHost(removedParticipant.Uri),
                    ChatType.Private), MultipartyChatParticipantState.Left))).ToList();

            // This count is used only in the log. For example, 3 added and 1 removed, with 2 joins
            // already seen, gives 3 + 1 - 1 - 1 = 2 consumed events.
            var deduplicatedAttendanceEvents = addedParticipantCount + removedParticipantCount - dedupeAddedParticipants.Count - dedupeRemovedParticipants.Count;
            // If every change was consumed, no ParticipantsChanged event is raised.
            if (!dedupeAddedParticipants.Any() && !dedupeRemovedParticipants.Any())
            {
                Logger.Verbose("Abandoning handling remote participant attendance change in multiparty conversation '{0}' as the '{1}' added and '{2}' removed participants events have been consumed.", MultipartyConversationId, addedParticipantCount, removedParticipantCount);
                return;
            }

            Logger.Verbose("Handling remote participant attendance change in multiparty conversation '{0}' by raising participants changed event with '{1}' added and '{2}' removed participants after '{3}' events were consumed.", MultipartyConversationId, dedupeAddedParticipants.Count, dedupeRemovedParticipants.Count, deduplicatedAttendanceEvents);
            // Joined changes are listed before Left changes. IDs are normalized private chat IDs,
            // and display names come from the wrapped participants.
            var attendanceChanges = dedupeAddedParticipants.Select(addedParticipant => new MultipartyChatParticipantStateChange(
                ChatIdHelper.NormalizeAndValidate(
                    sipUriParser.ExtractUserAtHost(addedParticipant.Uri),
                    ChatType.Private),
                addedParticipant.DisplayName,
                MultipartyChatParticipantState.Joined))
                .ToList();

            attendanceChanges.AddRange(dedupeRemovedParticipants.Select(removedParticipant => new MultipartyChatParticipantStateChange(
                ChatIdHelper.NormalizeAndValidate(
                    sipUriParser.ExtractUserAtHost(removedParticipant.Uri),
                    ChatType.Private),
                removedParticipant.DisplayName,
                MultipartyChatParticipantState.Left)));

            EventUtilities.SafeRaise(this, ref ParticipantsChanged, new MultipartyChatParticipantsChangedEventArgs(MultipartyConversationId, attendanceChanges));
        }

        /// <summary>
        /// Callback that handles the notification that a call offer has been received from the relaying service.
        /// </summary>
        private void OnAudioCallOfferReceived(object sender, CallOfferReceivedEventArgs callOfferReceivedEventArgs)
        {
            // The relaying service's offer is forwarded unchanged to subscribers.
            EventUtilities.SafeRaise(this, ref CallOfferReceived, callOfferReceivedEventArgs);
        }

        /// <summary>
        /// Callback that handles the notification that a call answer has been received from the relaying service.
        /// </summary>
        private void OnAudioCallAnswerReceived(object sender, CallAnswerReceivedEventArgs callAnswerReceivedEventArgs)
        {
            // The relaying service's answer is forwarded unchanged to subscribers.
            EventUtilities.SafeRaise(this, ref CallAnswerReceived, callAnswerReceivedEventArgs);
        }

        /// <summary>
        /// Callback that handles the notification that a call has ended from the relaying service.
        /// </summary>
        private void OnAudioCallEnded(object sender, CallEndedEventArgs callEndedEventArgs)
        {
            // This handler is subscribed only to relaying audio calls, which is why the sender is
            // cast directly.
            var relayingAudioCall = (IRelayingAudioCall)sender; 
            Logger.Verbose("Handling call ended for call '{0}' in multiparty conversation '{1}' with reason '{2}' by marking call as terminated and cleaning up.", relayingAudioCall.Id, MultipartyConversationId, callEndedEventArgs.EndedReason);
            lock (audioCallLock)
            {
                // UnsafeCleanUpAudioCall ignores the call unless it is still the active one, so a
                // late event from a removed call leaves the current call alone. CallEnded is
                // raised either way.
                UnsafeCleanUpAudioCall(relayingAudioCall);
            }

            EventUtilities.SafeRaise(this, ref CallEnded, callEndedEventArgs);
        }

        /// <summary>
        /// Asserts that this instance has not been disposed, throwing an exception if it has been.
        /// </summary>
        /// <param name="operationDescription"></param>
        /// <exception cref="ArgumentNullException">Thrown if the description is null.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if this multiparty conversation has been disposed.</exception>
        private void AssertNotDisposed(string operationDescription)
        {
            AssertionHelper.NotNull(operationDescription, "operationDescription");

            // Disposed is checked through the state machine, so this holds once Dispose's
            // transition has succeeded.
            if (stateMachine.State == MultipartyConversationState.Disposed)
            {
                throw new ObjectDisposedException("MultipartyConversation", "Cannot " + operationDescription + " as this instance has been disposed.");
            }
        }

        /// <summary>
        /// Asserts that this instance is joined, throwing an exception otherwise.
        /// </summary>
        /// <param name="operationDescription"></param>
        /// <exception cref="ArgumentNullException">Thrown if the description is null.</exception>
        /// <exception cref="InvalidOperationException">Thrown if this multiparty conversation is not joined.</exception>
        private void AssertJoined(string operationDescription)
        {
            AssertionHelper.NotNull(operationDescription, "operationDescription");

            // The state must be exactly Joined. InLobby, the joining and escalating states, and
            // Ended all fail this check.
            if (stateMachine.State != MultipartyConversationState.Joined)
            {
                throw new InvalidOperationException("Cannot " + operationDescription + " as the multiparty conversation is not joined.");
            }
        }

        /// <summary>
        /// Attempts to set the multiparty conversation to ended.
        /// </summary>
        /// <returns></returns>
        private bool TrySetAsEnded(MultipartyChatEndedReason multipartyChatEndedReason)
        {
            // The reason is passed as metadata to OnStateChanged, which uses it for the audio
            // CallEnded reason, and to StateChanged subscribers. The transition is refused from
            // Idle, Ended or Disposed.
            if (stateMachine.Transition(MultipartyConversationState.Ended, null, new MultipartyConversationEndedStateMetadata(multipartyChatEndedReason)))
            {
                return true;
            }

            Logger.Verbose("Ignoring failure to declare multiparty conversation '{0}' as ended. The current conversation state is '{1}'.", MultipartyConversationId, stateMachine.State);
            return false;
        }

        /// <summary>
        /// Attempts to set the conference as joined with the specified participants.
        /// </summary>
        /// <param name="multipartyChatParticipants"></param>
        /// <returns>A boolean indicating whether the attempt to declare as joined was successful.</returns>
        private bool TrySetAsJoined(IEnumerable<MultipartyChatParticipant> multipartyChatParticipants)
        {
            AssertionHelper.NotNull(multipartyChatParticipants, "multipartyChatParticipants");

            // The participants become the Joined metadata. The transition is refused once the
            // state is Joined, Ended or Disposed.
            if (!stateMachine.Transition(MultipartyConversationState.Joined, null, new MultipartyConversationJoinedStateMetadata(multipartyChatParticipants)))
            {
                Logger.Verbose("Ignoring failure to declare multiparty conversation '{0}' as joined. The current state is '{1}'.", MultipartyConversationId, State);
                return false;
            }

            // History receives the conference URI and subject only after the transition succeeds.
            // Nulls are passed when the conversation or session is missing.
            conversationHistoryManager.UpdateConversationProperties(
                conversation?.ConferenceSession?.ConferenceUri,
                conversation?.ConferenceSession?.Subject);
            return true;
        }

        /// <summary>
        /// Cleans up the audio call resources in an explicit fashion.
        /// </summary>
        private void CleanUpAudioCall()
        {
            // Takes the lock and delegates the work. It does not raise CallEnded.
            lock (audioCallLock)
            {
                if (audioCall == null)
                {
                    return;
                }

                UnsafeCleanUpAudioCall(audioCall);
            }
        }

        /// <summary>
        /// Unsafely cleans up an audio call. This method does not take the audio call lock.
        /// </summary>
        /// <param name="call">The audio call to clean up.</param>
        private void UnsafeCleanUpAudioCall(IRelayingAudioCall call)
        {
            // Callers must hold audioCallLock, which is why this method only checks its argument
            // and otherwise relies on that lock.
            AssertionHelper.NotNull(call, "call");

            // The identity check stops a stale call reference from tearing down the current call.
            if (audioCall != call)
            {
                return;
            }

            // Handlers are removed before Dispose so events raised while disposing are not
            // forwarded. The field is cleared last.
            UnregisterEventHandlers(audioCall);
            audioCall.Dispose();
            audioCall = null;
        }

        #endregion Private utilities

        /// <summary>
        /// Shared by all instances and filled in by the static constructor. Each instance builds
        /// its own machine from it.
        /// </summary>
        private static readonly StateMachineFactory<MultipartyConversationState> StateMachineFactory;

        private readonly IMultipartyInvitationManager invitationManager;
        private readonly IOrderingIdProvider messageOrderingIdProvider;
        private readonly IMessageFormatterStrategy<string, IMessageContent> inboundMessageFormatterStrategy;
        private readonly IEventReceivalProvider<MultipartyChatParticipantAttendanceChangedData> participantAttendanceChangedEventReceivalProvider;
        private readonly IConferenceInitializationStrategy conferenceInitializationStrategy;
        private readonly ITimestampProvider timestampProvider;
        /// <summary>
        /// The single record of lifecycle state. Entry paths and handlers act on whether Transition
        /// succeeds rather than on prior reads.
        /// </summary>
        private readonly StateMachine<MultipartyConversationState> stateMachine;
        /// <summary>
        /// Carries sends and composing notices. Dispose cancels it before anything else.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer messageAsyncOperationBuffer;
        private readonly IMultipartyChatSendMessageAsyncOperationFactory multipartyChatSendMessageAsyncOperationFactory;
        private readonly IMultipartyChatNotifyComposingAsyncOperationFactory notifyComposingAsyncOperationFactory;
        private readonly IMultipartyChatRemoteComposingStateNotifier remoteComposingStateNotifier;
        private readonly IMultipartyChatRemoteComposingStateStrategy remoteComposingStateStrategy;
        private readonly IMultipartyConversationHistoryManager conversationHistoryManager;
        private readonly IWrappedSipUriParser sipUriParser;
        private readonly IEventReceivalProvider<WrappedStateChangedEventArgs<WrappedConversationState>> conversationStateChangedEventReceivalProvider;
        private readonly IJoinInboundConferenceSessionAsyncOperationFactory multipartyChatJoinAsyncOperationFactory;
        private readonly IMultipartyConversationStateProvider joinMultipartyConversationStateProvider;
        /// <summary>
        /// Carries inbound conference joins. Dispose cancels it only after the Disposed transition
        /// has succeeded.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer multipartyStateAsyncOperationBuffer;
        private readonly MultipartyPerformanceCounterBundle performanceCounterBundle;
        private readonly IRelayingAudioCallFactory relayingAudioCallFactory;
        /// <summary>
        /// When false, Audio is removed from invitation modalities and an IM block-all change ends
        /// the multiparty.
        /// </summary>
        private readonly bool isMultipartyAudioEnabled;

        // Mutable state fields
        private IWrappedConversation conversation;
        /// <summary>
        /// Null until an entry path sets it. It is replaced by EstablishNewImCallAsync or set to an
        /// adopted call, and it is never cleared.
        /// </summary>
        private IWrappedInstantMessagingCall instantMessagingCall;
        /// <summary>
        /// The single relaying audio call. It is read and written only under audioCallLock.
        /// </summary>
        private IRelayingAudioCall audioCall;
        /// <summary>
        /// Set only on the incoming path. Its AutoAcceptNeeded subscription is removed during
        /// cleanup.
        /// </summary>
        private IWrappedConferenceInvitation invitation;
        /// <summary>
        /// Starts as Message, is replaced from the invitation, and is adjusted by IM block-all
        /// changes when audio is enabled.
        /// </summary>
        private SupportedChatModalities activeModalities;
    }
}
