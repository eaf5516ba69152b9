using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Conversations.Private;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Defines a mechanism which manages multiparty conversations.
    /// </summary>
    internal sealed class MultipartyConversationManager : IMultipartyConversationManager
    {
        /// <summary>
        /// The multiparty conversation factory.
        /// </summary>
        private readonly IMultipartyConversationFactory multipartyConversationFactory;

        /// <summary>
        /// The private conversation aggregate manager.
        /// </summary>
        private readonly IPrivateConversationAggregateManager privateConversationAggregateManager;

        /// <summary>
        /// The formatter used to format outbound text messages.
        /// </summary>
        private readonly IMessageFormatter<MessageContent, string> outboundTextMessageFormatter;

        /// <summary>
        /// The message length limit manager.
        /// </summary>
        private readonly IMessageLengthLimitManager messageLengthLimitManager;

        /// <summary>
        /// The mapping of multiparty conversation IDs to <see cref="IMultipartyConversation"/> conversation instances.
        /// </summary>
        private readonly ConcurrentDictionary<string, IMultipartyConversation> conversations;

        /// <summary>
        /// The endpoint resolver to retrieve the local endpoint.
        /// </summary>
        private readonly IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver;

        /// <summary>
        /// The disposal flag.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("multiparty manager");

        /// <summary>
        /// The ID provider to retrieve new multiparty chat IDs.
        /// </summary>
        private readonly IUniqueIdProvider multipartyChatIdProvider;

        /// <summary>
        /// The call ID provider.
        /// </summary>
        private readonly ICallIdProvider callIdProvider;

        private readonly bool isMultipartyAudioEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyConversationManager"/> class with the specified arguments.
        /// </summary>
        /// <param name="multipartyConversationFactory">
        ///     A <see cref="IMultipartyConversationFactory"/> that will be used to create multiparty conversation instances.
        /// </param>
        /// <param name="outboundTextMessageFormatter"> The outbound text message formatter. </param>
        /// <param name="messageLengthLimitManager">
        ///     The manager that provides information about the maximum message length to impose on conversations.
        /// </param>
        /// <param name="localEndpointResolver">
        ///     The endpoint resolver to retrieve the endpoint.
        /// </param>
        /// <param name="uniqueIdProvider">
        ///     The ID provider to retrieve conversation IDs from.
        /// </param>
        /// <param name="privateConversationAggregateManager">
        ///     The private conversation aggregate manager.
        /// </param>
        /// <param name="callIdProvider">
        ///     The call ID provider.
        /// </param>
        /// <param name="isMultipartyAudioEnabled">
        ///     A flag indicating whether audio support is enabled for multiparty conversations.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyConversationFactory"/> is <c>null</c>.
        ///     <para>&#160;</para>
        ///     <paramref name="messageLengthLimitManager"/> is <c>null</c>.
        ///     <para>&#160;</para>
        ///     <paramref name="localEndpointResolver"/> is <c>null</c>.
        /// </exception>
        public MultipartyConversationManager(
            IMultipartyConversationFactory multipartyConversationFactory,
            IMessageFormatter<MessageContent, string> outboundTextMessageFormatter,
            IMessageLengthLimitManager messageLengthLimitManager,
            IEndpointResolver<IWrappedLocalEndpoint> localEndpointResolver,
            IUniqueIdProvider uniqueIdProvider,
            IPrivateConversationAggregateManager privateConversationAggregateManager,
            ICallIdProvider callIdProvider,
            bool isMultipartyAudioEnabled)
        {
            AssertionHelper.NotNull(multipartyConversationFactory, "multipartyConversationFactory");
            AssertionHelper.NotNull(messageLengthLimitManager, "messageLengthLimitManager");
            AssertionHelper.NotNull(localEndpointResolver, "localEndpointResolver");
            AssertionHelper.NotNull(uniqueIdProvider, "uniqueIdProvider");
            AssertionHelper.NotNull(privateConversationAggregateManager, "privateConversationAggregateManager");
            AssertionHelper.NotNull(callIdProvider, "callIdProvider");

            this.multipartyConversationFactory = multipartyConversationFactory;
            this.outboundTextMessageFormatter = outboundTextMessageFormatter;
            this.messageLengthLimitManager = messageLengthLimitManager;
            this.localEndpointResolver = localEndpointResolver;

            multipartyChatIdProvider = uniqueIdProvider;

            this.privateConversationAggregateManager = privateConversationAggregateManager;
            this.callIdProvider = callIdProvider;
            this.isMultipartyAudioEnabled = isMultipartyAudioEnabled;

            // Chat IDs are compared ignoring case, so two IDs that differ only in letter case
            // refer to the same conversation and the second TryAdd with such an ID fails.
            conversations = new ConcurrentDictionary<string, IMultipartyConversation>(StringComparer.OrdinalIgnoreCase);

            // Conference invitations can only be subscribed once the local endpoint exists, so the
            // subscription is deferred to OnLocalEndpointAvailable rather than made here.
            this.localEndpointResolver.DependencyAvailable += OnLocalEndpointAvailable;

            // Escalation requests from private chats arrive through the aggregate manager; Dispose
            // removes this handler first so no new multiparty conversations are created during
            // teardown.
            this.privateConversationAggregateManager.MultipartyChatEscalationRequested += OnMultipartyChatEscalationRequested;
        }

        /// <summary>
        /// Occurs when a message is received.
        /// </summary>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Occurs when a multiparty chat invitation is received.
        /// </summary>
        public event EventHandler<MultipartyChatInvitationReceivedEventArgs> MultipartyChatInvitationReceived;

        /// <summary>
        /// Occurs when the local endpoint joins a multiparty chat.
        /// </summary>
        public event EventHandler<MultipartyChatJoinedEventArgs> MultipartyChatJoined;
        
        /// <summary>
        /// Occurs when a remote participant starts escalating a multiparty chat.
        /// </summary>
        public event EventHandler<MultipartyChatEscalationStartedEventArgs> MultipartyChatEscalationStarted;

        /// <summary>
        /// Occurs when a multiparty chat has ended.
        /// </summary>
        public event EventHandler<MultipartyChatEndedEventArgs> MultipartyChatEnded;

        /// <summary>
        /// Occurs when the participants in a multiparty chat have changed.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantsChangedEventArgs> MultipartyChatParticipantsChanged;

        /// <summary>
        /// Occurs when a remote participant composing state has changed.
        /// </summary>
        public event EventHandler<ComposingStateChangedEventArgs> MultipartyChatRemoteComposingStateChanged;

        /// <summary>
        /// Occurs when the local participant enters the lobby for a multiparty chat.
        /// </summary>
        public event EventHandler<MultipartyChatLobbyEnteredEventArgs> MultipartyChatLobbyEntered;

        /// <summary>
        /// Occurs when a call ends.
        /// </summary>
        public event EventHandler<CallEndedEventArgs> CallEnded;

        /// <summary>
        /// Occurs when the local endpoint receives an answer to a sent call offer.
        /// </summary>
        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        /// <summary>
        /// Occurs when the local endpoint receives a call offer from a remote endpoint.
        /// </summary>
        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        /// <summary>
        /// Occurs when the active modalities for a multiparty chat have changed.
        /// </summary>
        public event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> ActiveModalitiesChanged;

        /// <summary>
        /// Occurs when the modalities for a multiparty chat participant have changed.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> ParticipantModalitiesChanged;

        /// <summary>
        /// Creates a new multiparty chat ID.
        /// </summary>
        /// <returns>
        ///     The new multiparty chat ID.
        /// </returns>
        public string CreateMultipartyChatId()
        {
            // The fixed prefix keeps these locally generated IDs apart from other chat ID kinds;
            // the part after the colon comes only from the unique ID provider.
            return "ucma-multiparty:" +
                   multipartyChatIdProvider.GetNewUniqueId();
        }

        /// <summary>
        /// Creates a multiparty chat with the specified chat ID, user ID and optional subject.
        /// </summary>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <param name="userIds"> The user IDs to invite to the multiparty chat. </param>
        /// <param name="subject"> The optional subject. </param>
        /// <returns>
        ///     A <see cref="Task{T}"/> that will be completed after the chat has been created where T is
        ///     the result of the operation.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyChatId"/> is <c>null</c> or consists of only whitespace.
        ///     <para>&#160;</para>
        ///     <paramref name="userIds"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The multiparty manager has been disposed.
        /// </exception>
        public async Task<MultipartyChatCreationResult> CreateMultipartyChatAsync(string multipartyChatId, IEnumerable<string> userIds, string subject)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(userIds, "userIds");

            disposalFlag.AssertNotDisposed("Cannot create chat as multiparty manager has been disposed.");

            // The factory is given the chat ID passed in by the caller, but the map key below is
            // read back from the conversation, so the two are expected to match.
            var multipartyConversation = multipartyConversationFactory.CreateMultipartyConversation(multipartyChatId, subject, localEndpointResolver.Dependency);
            // Handlers are attached before the conversation is in the map, so every failure path
            // below must go through CleanUpConversation to detach them again.
            RegisterConversationEventHandlers(multipartyConversation);

            try
            {
                var multipartyId = multipartyConversation.MultipartyConversationId;
                // A duplicate ID is reported as InvalidOperationException and, through the catch,
                // disposes only the newly built instance; the conversation already stored under
                // that ID is left untouched.
                if (!conversations.TryAdd(multipartyId, multipartyConversation))
                {
                    throw new InvalidOperationException("A multiparty conversation with ID '" + multipartyId + "' already exists.");
                }

                var localEndpoint = localEndpointResolver.Dependency;
                // The conversation is fully created before any invitation goes out; if creation
                // throws, no user is invited.
                await multipartyConversation.CreateAsync(localEndpoint.CreateConversation(subject, string.Empty));

                // Invitations are not awaited, so this method completes as soon as they are sent.
                // Each user's outcome is a separate task in the result, and a failed invitation
                // does not fail the creation.
                var inviteUsersResults = multipartyConversation.InviteUsersAsync(userIds, string.Empty);
                // A newly created chat has no earlier metadata, so an empty sequence is returned.
                return new MultipartyChatCreationResult(multipartyId, Enumerable.Empty<IMultipartyChatMetadata>(), inviteUsersResults);
            }
            catch
            {
                // Any failure, including the duplicate ID above, detaches handlers and disposes
                // this instance before the exception is rethrown unchanged. Its map entry goes
                // first, removed only while it holds this instance, so a conversation already
                // stored under a duplicate ID stays.
                ((ICollection<KeyValuePair<string, IMultipartyConversation>>)conversations).Remove(new KeyValuePair<string, IMultipartyConversation>(multipartyConversation.MultipartyConversationId, multipartyConversation));
                CleanUpConversation(multipartyConversation);
                throw;
            }
        }

        /// <summary>
        /// Joins the specified multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <returns> A <see cref="Task{T}"/> that will complete with the multiparty chat join result in time. </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyChatId"/> is <c>null</c> or consists of only whitespace.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     A multiparty chat with the specified ID does not exist.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The multiparty manager has been disposed.
        /// </exception>
        public Task<IMultipartyChatJoinResult> JoinMultipartyChatAsync(string multipartyChatId)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            disposalFlag.AssertNotDisposed("Cannot join multiparty chat as the multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            // Lookup is case-insensitive because of the comparer given to the map.
            if (!conversations.TryGetValue(multipartyChatId, out multipartyConversation))
            {
                throw new InvalidOperationException("Cannot join multiparty conversation with ID '" + multipartyChatId + "' as there is no such conversation.");
            }

            // The join task is returned without awaiting, so its failures surface to the caller
            // and not here.
            return multipartyConversation.JoinAsync();
        }

        /// <summary>
        /// Invites the specified users to the specified multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <param name="userIds"> The user IDs. </param>
        /// <returns>
        ///     A <see cref="IReadOnlyDictionary{K,V}"/> keyed by user ID with <see cref="Task{T}"/> values
        ///     which complete with invitation results.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyChatId"/> is <c>null</c> or consists of only whitespace.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The multiparty manager has been disposed.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        ///     The multiparty chat with the specified ID does not exist.
        /// </exception>
        public IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteUsers(string multipartyChatId, IEnumerable<string> userIds)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            disposalFlag.AssertNotDisposed("Cannot invite users to multiparty chat as multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            if (!conversations.TryGetValue(multipartyChatId, out multipartyConversation))
            {
                throw new InvalidOperationException("Cannot invite users to the multiparty chat with ID '" + multipartyChatId + "' as there is no such conversation.");
            }

            // userIds is not checked here; a null value is passed straight to the conversation.
            return multipartyConversation.InviteUsersAsync(userIds, string.Empty);
        }

        /// <summary>
        /// Escalates conversations, created locally, to a multiparty chat with the specified multiparty chat ID and user IDs.
        /// </summary>
        /// <param name="privateChatId"> The private conversation ID of the chat to transform into multiparty chat. </param>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <param name="subject"> The optional subject. </param>
        /// <param name="userIds"> The user IDs to invite to the multiparty chat. </param>
        /// <returns>
        ///     A <see cref="Task{T}"/> that will be completed after the chat has been escalated where T is
        ///     the result of the operation.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="privateChatId"/> is <c>null</c> or consists of only whitespace.
        ///     <para>&#160;</para>
        ///     <paramref name="multipartyChatId"/> is <c>null</c> or consists of only whitespace.
        ///     <para>&#160;</para>
        ///     <paramref name="userIds"/> is <c>null</c>.
        /// </exception>
        public async Task<MultipartyChatEscalationResult> EscalateLocallyAsync(string privateChatId, string multipartyChatId, string subject, IEnumerable<string> userIds)
        {
            AssertionHelper.NotNullOrEmpty(privateChatId, "privateChatId");
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(userIds, "userIds");

            // A null result means there is no existing private conversation to reuse. In that case
            // a new wrapped conversation is created below, and the private chat's party is added
            // to the invitees.
            var conversationToEscalate = privateConversationAggregateManager.TakeConversationToEscalate(privateChatId);
            var wrappedConversation = conversationToEscalate?.WrappedConversation;
            var isExistingCall = conversationToEscalate != null;
            
            // Only the existing-call path keeps the original wrapped conversation; the other path
            // starts a fresh one with the requested subject.
            if (!isExistingCall)
            {
                var localEndpoint = localEndpointResolver.Dependency;
                wrappedConversation = localEndpoint.CreateConversation(subject, string.Empty);
            }
            else if (subject != null)
            {
                // With a null subject the existing conversation keeps its current subject and no
                // update is sent.
                try
                {
                    await wrappedConversation
                        .UpdatePropertiesAsync(new WrappedConversationProperties(null, subject));
                }
                catch (WrappedRealTimeException exception)
                {
                    // A failed subject update stops the escalation before any multiparty
                    // conversation is created, so nothing needs cleaning up here.
                    throw new MultipartyChatEscalationException(
                        "Unable to escalate private conversation '" + privateChatId + "' to multiparty with ID '" + multipartyChatId + "' as the subject could not be updated on the conversation. See inner exception for details.",
                        MultipartyChatEscalationFailureReason.Unknown,
                        exception);
                }
            }
            
            var multipartyConversation = multipartyConversationFactory.CreateMultipartyConversation(multipartyChatId, subject, localEndpointResolver.Dependency);
            // Unlike the create path, the ID is claimed before handlers are attached, so on a
            // duplicate only disposal is required. The conversation already stored under that ID
            // is left as it is.
            if (!conversations.TryAdd(multipartyChatId, multipartyConversation))
            {
                CleanUpConversation(multipartyConversation);
                // This ArgumentException uses the (message, paramName) overload, so
                // multipartyChatId ends up as the parameter name and the braces stay literal.
                throw new ArgumentException("Abandoning escalating incoming multiparty chat '{0}' as a multiparty chat with this ID already exists.", multipartyChatId);
            }

            RegisterConversationEventHandlers(multipartyConversation);

            // When no call is reused, the private chat ID is appended to the invitees. For
            // example, users A and B escalating private chat P invite A, B and P; with a reused
            // call only A and B are invited.
            var allUserIds = !isExistingCall
                ? userIds.Concat(privateChatId.ToEnumerable())
                : userIds;
            // Only the four exception types below trigger cleanup and logging; any other exception
            // propagates as it is.
            try
            {
                return await multipartyConversation.EscalateLocallyAsync(wrappedConversation, allUserIds);
            }
            catch (ObjectDisposedException exception)
            {
                Logger.Error("Failed to handle multiparty chat escalation for conversation with ID '{0}' as the conversation has already been disposed. See the exception for details.", exception, multipartyConversation.MultipartyConversationId);
                CleanUpConversation(multipartyConversation);
                throw;
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to handle multiparty chat escalation for conversation with ID '{0}' as the conversation could not be created. See the exception for details.", exception, multipartyConversation.MultipartyConversationId);
                CleanUpConversation(multipartyConversation);
                throw;
            }
            catch (TimeoutException exception)
            {
                Logger.Error("Failed to handle multiparty chat escalation for conversation with ID '{0}' as the operation timed out. See the exception for details.", exception, multipartyConversation.MultipartyConversationId);
                CleanUpConversation(multipartyConversation);
                throw;
            }
            catch (MultipartyChatEscalationException exception)
            {
                Logger.Error("Failed to handle multiparty chat escalation for conversation with ID '{0}' as the escalation failed. See the exception for details.", exception, multipartyConversation.MultipartyConversationId);
                CleanUpConversation(multipartyConversation);
                throw;
            }
        }

        /// <summary>
        /// Closes all multiparty chats.
        /// </summary>
        /// <exception cref="ObjectDisposedException">
        ///     The multiparty manager has been disposed.
        /// </exception>
        public void CloseAllMultipartyChats()
        {
            disposalFlag.AssertNotDisposed("Cannot close all multiparty chats as the multiparty manager has been disposed.");

            // ToList takes a snapshot, so the loop below is not affected by conversations being
            // added or removed concurrently.
            var multipartyConversations = conversations.Values.ToList();

            //  Clear the map first to prevent any further attempts to close chats from succeeding.
            conversations.Clear();

            Logger.Verbose("Closing all multiparty conversations by cleaning up a total of '{0}' active conversations.", multipartyConversations.Count);

            foreach (var multipartyConversation in multipartyConversations)
            {
                // Because the map has already been cleared, Ended state changes raised during
                // disposal find nothing to remove and return before raising MultipartyChatEnded.
                CleanUpConversation(multipartyConversation);
            }
        }

        /// <summary>
        /// Closes the specified chat.
        /// </summary>
        /// <param name="multipartyId"> The multiparty ID. </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyId"/> is <c>null</c> or consists only of whitespace.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The multiparty manager has been disposed.
        /// </exception>
        public void CloseChat(string multipartyId)
        {
            AssertionHelper.NotNullOrEmpty(multipartyId, "multipartyId");

            disposalFlag.AssertNotDisposed("Cannot close chat as multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            if (!conversations.TryGetValue(multipartyId, out multipartyConversation))
            {
                // Closing an unknown or already removed chat is a no-op rather than an error, so
                // repeated close calls are harmless.
                Logger.Verbose("Ignoring request to close multiparty conversation '{0}' as no conversation exists.", multipartyId);
                return;
            }

            // Closing does not remove the entry here; removal and cleanup happen in OnStateChanged
            // when the conversation reports Ended.
            if (!multipartyConversation.TryClose())
            {
                // A refused close is only logged; the caller gets no indication of it.
                Logger.Warn("Failed to close multiparty conversation '{0}'. The conversation was in the '{1}' state.", multipartyId, multipartyConversation.State);
            }
        }

        /// <summary>
        /// Sends a message in the specified chat.
        /// </summary>
        /// <param name="multipartyId"> The multiparty ID. </param>
        /// <param name="message"> The message. </param>
        /// <returns> A <see cref="Task{T}"/> that will be completed once the chat message is sent. </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyId"/> is <c>null</c> or consists only of whitespace.
        ///     <para>&#160;</para>
        ///     <paramref name="message"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The multiparty manager has been disposed.
        /// </exception>
        /// <exception cref="MessageSendException">
        ///     An error occurred sending the <paramref name="message"/> to <paramref name="multipartyId"/>.
        /// </exception>
        public async Task<IMessage> SendMessageAsync(string multipartyId, IMessageContent message)
        {
            AssertionHelper.NotNullOrEmpty(multipartyId, "multipartyId");
            AssertionHelper.NotNull(message, "message");

            disposalFlag.AssertNotDisposed("Cannot send message as multiparty manager has been disposed.");

            // Only MessageContent can be formatted by the outbound formatter; any other
            // IMessageContent implementation is rejected before formatting.
            var mediaMessage = message as MessageContent;
            if (mediaMessage == null)
            {
                // The message object itself is formatted into the text, not its type name.
                throw new NotSupportedException(string.Format("Cannot send message of type '{0}', as the message is of an unsupported type.", message));
            }
            
            Logger.Verbose("Formatting outbound message '{0}' as first stage of sending message to multiparty '{1}'.", mediaMessage, multipartyId);

            // The length limit applies to the formatted text, so markup added by the formatter
            // counts toward it.
            var formattedMessage = outboundTextMessageFormatter.Format(mediaMessage);
            var maxLength = messageLengthLimitManager.GetMaxMessageLength(ChatType.Multiparty);
            // A formatted message exactly at the limit is still allowed; for example, with a limit
            // of 500, length 500 passes and length 501 is rejected.
            if (formattedMessage.Length > maxLength.MaxUnformattedLength)
            {
                // The limit check comes before the chat lookup, so an oversized message sent to an
                // unknown chat fails with MessageTooLarge rather than SendFailed.
                throw new MessageSendException(string.Format("Cannot send message as its length '{0}' exceeds the maximum length enforced by the chat system of '{1}'.", formattedMessage.Length, maxLength), MessageSendFailureReason.MessageTooLong);
            }

            Logger.Verbose("Allowing sending of message of length '{0}' as it does not exceed underlying maximum length of '{1}'.", formattedMessage.Length, maxLength);

            IMultipartyConversation multipartyConversation;
            if (!conversations.TryGetValue(multipartyId, out multipartyConversation))
            {
                // A missing chat is reported as MessageSendException so callers can handle all
                // send failures through a single exception type.
                throw new MessageSendException("Cannot send message as the multiparty conversation does not exist.", MessageSendFailureReason.Unknown);
            }

            return await multipartyConversation.SendMessageAsync(mediaMessage);
        }

        /// <summary>
        /// Notifies remote participants in the chat that the local user is composing a message.
        /// </summary>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyChatId"/> is <c>null</c> or consists only of whitespace.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The multiparty manager has been disposed.
        /// </exception>
        public void NotifyComposing(string multipartyChatId)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            disposalFlag.AssertNotDisposed("Cannot notify that a participant is composing a message as multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            // Composing, not-composing and read notices for unknown chats are silently ignored,
            // unlike sending a message, which throws.
            if (conversations.TryGetValue(multipartyChatId, out multipartyConversation))
            {
                multipartyConversation.NotifyComposing();
            }
            else
            {
                Logger.Verbose("Ignoring notify that a participant is composing a message as multiparty conversation '{0}' does not exist.", multipartyChatId);
            }
        }

        /// <summary>
        /// Notifies remote participants in the chat that the local user has stopped composing a message.
        /// </summary>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyChatId"/> is <c>null</c> or consists only of whitespace.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The multiparty manager has been disposed.
        /// </exception>
        public void NotifyNotComposing(string multipartyChatId)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            disposalFlag.AssertNotDisposed("Cannot notify that composing a message has stopped as multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            if (conversations.TryGetValue(multipartyChatId, out multipartyConversation))
            {
                multipartyConversation.NotifyNotComposing();
            }
            else
            {
                Logger.Verbose("Ignoring notify that a participant is composing a message as multiparty conversation '{0}' does not exist.", multipartyChatId);
            }
        }

        /// <summary>
        /// Notifies remote participants in the chat that the local user has read pending messages.
        /// </summary>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyChatId"/> is <c>null</c> or consists only of whitespace.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        ///     The multiparty manager has been disposed.
        /// </exception>
        public void NotifyRead(string multipartyChatId)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            disposalFlag.AssertNotDisposed("Cannot notify a conversation is read as the multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            if (conversations.TryGetValue(multipartyChatId, out multipartyConversation))
            {
                multipartyConversation.NotifyRead();
            }
            else
            {
                Logger.Verbose("Ignoring notifying that a conversation has been read as the multiparty conversation '{0}' does not exist.", multipartyChatId);
            }
        }

        /// <summary>
        /// Creates a new call ID.
        /// </summary>
        /// <returns> The new call ID. </returns>
        public string CreateCallId()
        {
            // Call IDs come only from the call ID provider, which is the same provider that
            // AssertCallIdValid checks against in the call methods.
            return callIdProvider.CreateCallId();
        }

        /// <summary>
        /// Starts a call on the multiparty chat sending the specified initial offer.
        /// </summary>
        /// <param name="callId"> The new call ID. </param>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <param name="initialOffer"> The initial offer. </param>
        /// <returns> A task that will complete when the call is sent. </returns>
        public Task StartCallAsync(string callId, string multipartyChatId, string initialOffer)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNullOrEmpty(initialOffer, "initialOffer");

            // The call ID format is checked before the disposal check, so a malformed ID is
            // reported even after disposal.
            callIdProvider.AssertCallIdValid(callId);
            disposalFlag.AssertNotDisposed("Cannot start a call as the multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            if (!conversations.TryGetValue(multipartyChatId, out multipartyConversation))
            {
                throw new InvalidOperationException("Cannot start a call in multiparty as the multiparty does not exist.");
            }

            // Both the chat ID and the call ID must be valid; an unknown chat throws here, while
            // what happens with the call ID is left to the conversation.
            return multipartyConversation.StartCallAsync(callId, initialOffer);
        }

        /// <summary>
        /// Ends the call with specified ID.
        /// </summary>
        /// <param name="callId"> The call ID. </param>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        public void EndCall(string callId, string multipartyChatId)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");

            callIdProvider.AssertCallIdValid(callId);
            disposalFlag.AssertNotDisposed("Cannot end a call as the multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            if (!conversations.TryGetValue(multipartyChatId, out multipartyConversation))
            {
                throw new InvalidOperationException("Cannot end a call in multiparty as the multiparty does not exist.");
            }

            // Ending a call is synchronous; unlike closing a chat, an unknown chat throws instead
            // of being ignored.
            multipartyConversation.EndCall(callId);
        }

        /// <summary>
        /// Renegotiates an established call.
        /// </summary>
        /// <param name="callId"> The call ID. </param>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <param name="initialOffer"> The offer. </param>
        /// <returns> A task that will be completed when the call is renegotiated. </returns>
        /// <exception cref="InvalidOperationException">
        ///     The <paramref name="multipartyChatId"/> does not exist.
        /// </exception>
        public Task RenegotiateCallAsync(string callId, string multipartyChatId, string initialOffer)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNullOrEmpty(initialOffer, "initialOffer");

            callIdProvider.AssertCallIdValid(callId);
            disposalFlag.AssertNotDisposed("Cannot renegotiate a call as the multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            if (!conversations.TryGetValue(multipartyChatId, out multipartyConversation))
            {
                throw new InvalidOperationException("Cannot renegotiate a call in multiparty as the multiparty does not exist.");
            }
            return multipartyConversation.RenegotiateCallAsync(callId, initialOffer);
        }

        /// <summary>
        /// Sends a call answer in a multiparty chat.
        /// </summary>
        /// <param name="callId"> The call ID. </param>
        /// <param name="multipartyChatId"> The multiparty chat ID. </param>
        /// <param name="answer"> The answer. </param>
        /// <returns> A task that will be completed when the answer is sent. </returns>
        public Task SendCallAnswerAsync(string callId, string multipartyChatId, string answer)
        {
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNullOrEmpty(answer, "answer");

            callIdProvider.AssertCallIdValid(callId);
            disposalFlag.AssertNotDisposed("Cannot send a call answer as the multiparty manager has been disposed.");

            IMultipartyConversation multipartyConversation;
            if (!conversations.TryGetValue(multipartyChatId, out multipartyConversation))
            {
                throw new InvalidOperationException("Cannot send a call answer in multiparty as the multiparty does not exist.");
            }

            return multipartyConversation.SendCallAnswerAsync(callId, answer);
        }

        /// <summary>
        /// Disposes the multiparty conversation manager.
        /// </summary>
        public void Dispose()
        {
            // TrySet succeeds only for the first caller, so concurrent or repeated Dispose calls
            // perform the teardown exactly once.
            if (!disposalFlag.TrySet())
            {
                //  Only attempt to dispose once.
                return;
            }

            privateConversationAggregateManager.MultipartyChatEscalationRequested -= OnMultipartyChatEscalationRequested;

            // ConcurrentDictionary.Values returns a snapshot, so it stays populated after the
            // Clear below.
            var conversationsToDispose = conversations.Values;

            //  First remove all conversations from the map so that any pending state change events will fail to remove
            //  the already disposed conversations.
            conversations.Clear();

            foreach (var multipartyConversation in conversationsToDispose)
            {
                CleanUpConversation(multipartyConversation);
            }

            // Unsubscribing after the conversations are gone stops a late endpoint availability
            // from registering the invitation handler again.
            localEndpointResolver.DependencyAvailable -= OnLocalEndpointAvailable;

            // Dependency is null when the endpoint never became available, and in that case no
            // invitation handler was ever attached.
            if (localEndpointResolver.Dependency != null)
            {
                localEndpointResolver.Dependency.ConferenceInvitationReceived -= OnConferenceInvitationReceived;
            }
        }

        /// <summary>
        /// Attempts to decline the specified conference invitation.
        /// </summary>
        /// <param name="invitation"> The invitation. </param>
        private static void DeclineConferenceInvitation(IWrappedConferenceInvitation invitation)
        {
            try
            {
                Logger.Verbose("Declining incoming invitation for conference with conversation ID '{0}' as the available media types '{1}' are not supported.", invitation.Conversation.Id, string.Join(",", invitation.AvailableMediaTypes));
                // 415 is the SIP "Unsupported Media Type" response, which matches the reason given
                // in the log line above.
                invitation.Decline(new WrappedConferenceInvitationDeclineOptions(WrappedResponseCode.UnsupportedMediaType));
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to decline invitation for conference with conversation ID '{0}' as the invitation is not in a valid state to be declined, see the exception for details.", exception, invitation.Conversation.Id);
            }
            catch (WrappedRealTimeException exception)
            {
                Logger.Error("Failed to decline invitation for conference with conversation ID '{0}' as the operation failed, see the exception for details.", exception, invitation.Conversation.Id);
            }
            finally
            {
                // The handlers are released whether or not the decline succeeded, so a declined
                // invitation never keeps references to this manager.
                invitation.UnregisterEventHandlers();
                invitation.Conversation.UnregisterEventHandlers();
            }
        }

        /// <summary>
        /// Handles the state changed event for a multiparty conversation.
        /// </summary>
        /// <param name="sender"> The conversation. </param>
        /// <param name="stateChangedEventArgs">
        ///     A <see cref="StateChangedEventArgs{TState}"/> that contains the event arguments.
        /// </param>
        private void OnStateChanged(object sender, StateChangedEventArgs<MultipartyConversationState> stateChangedEventArgs)
        {
            // Events from any sender other than a multiparty conversation are ignored.
            var multipartyConversation = sender as IMultipartyConversation;
            if (multipartyConversation == null)
            {
                return;
            }

            var chatId = multipartyConversation.MultipartyConversationId;
            var previousState = stateChangedEventArgs.PreviousState;
            var newState = stateChangedEventArgs.NewState;

            switch (stateChangedEventArgs.NewState)
            {
                case MultipartyConversationState.Ended:
                {
                    var endedMetadata = stateChangedEventArgs.Metadata as MultipartyConversationEndedStateMetadata;
                    // If the Ended metadata is missing or of a different type, the reason defaults
                    // to Unknown.
                    var endedReason = endedMetadata?.EndedReason ?? MultipartyChatEndedReason.Ended;

                    Logger.Verbose("Handling multiparty conversation state change for multiparty conversation '{0}' from '{1}' to '{2}' by removing multiparty conversation.", chatId, previousState, newState);

                    IMultipartyConversation removedMultipartyConversation;
                    // A failed removal means Dispose, CloseAllMultipartyChats or an earlier Ended
                    // event has already taken the entry out. Returning here prevents a double
                    // cleanup and a duplicate MultipartyChatEnded event.
                    if (!conversations.TryRemove(chatId, out removedMultipartyConversation))
                    {
                        Logger.Verbose("Ignoring failure to remove terminated multiparty conversation '{0}' as the conversation has already been removed.", chatId, endedReason);
                        return;
                    }

                    // The sender, not the removed entry, is cleaned up; both are the same instance
                    // unless a different conversation had claimed the ID.
                    CleanUpConversation(multipartyConversation);

                    // A conversation that ends while it is still being joined, created or
                    // escalated locally never reached a state that callers were told about, so no
                    // ended event is raised.
                    if (previousState == MultipartyConversationState.Joining ||
                        previousState == MultipartyConversationState.Creating ||
                        previousState == MultipartyConversationState.EscalatingLocally)
                    {
                        Logger.Info("Removed terminated multiparty conversation '{0}'. The state change from '{1}' is not considered notifiable.", chatId, previousState);
                        return;
                    }

                    Logger.Info("Removed terminated multiparty conversation '{0}'. The state change from '{1}' is considered notifiable and the change will be propagated with ended reason '{2}' obtained from ended state metdata '{3}'.", chatId, previousState, endedReason, endedMetadata?.ToString() ?? "<none>");

                    // While the endpoint is down, ended events are suppressed; the conversation is
                    // still removed and disposed above.
                    if (!localEndpointResolver.EndpointIsEstablished)
                    {
                        Logger.Verbose("Abandoning propagating state change for terminated multiparty conversation '{0}' as the endpoint is not established.", chatId);
                        return;
                    }

                    Logger.Verbose("Performing propagation of state change for terminated multiparty conversation '{0}' as the endpoint is established.", chatId);
                    EventUtilities.SafeRaise(this, ref MultipartyChatEnded, new MultipartyChatEndedEventArgs(chatId, endedReason));
                    break;
                }
                case MultipartyConversationState.Incoming:
                {
                    Logger.Verbose("Handling multiparty conversation state change for multiparty conversation '{0}' from '{1}' to '{2}' by propagating invitation receival.", chatId, previousState, newState);

                    var incomingMetadata = stateChangedEventArgs.Metadata as IncomingMultipartyConversationStateMetadata;
                    // When the invitation metadata is missing, the chat is reported as text only.
                    var activeModalities = incomingMetadata?.ActiveModalities ?? SupportedChatModalities.Message;

                    EventUtilities.SafeRaise(this, ref MultipartyChatInvitationReceived, new MultipartyChatInvitationReceivedEventArgs(chatId, multipartyConversation.Subject, activeModalities));
                    break;
                }
                case MultipartyConversationState.Joined:
                {
                    // A Joined event is raised only for joins driven by the remote side. Locally
                    // started joins already report their outcome through the task returned by
                    // JoinAsync or CreateMultipartyChatAsync.
                    switch (stateChangedEventArgs.PreviousState)
                    {
                        case MultipartyConversationState.AutoJoining:
                        case MultipartyConversationState.EscalatingRemotely:
                        case MultipartyConversationState.InLobby:
                        {
                            var metadata = stateChangedEventArgs.Metadata as MultipartyConversationJoinedStateMetadata;
                            // Missing metadata yields an empty participant list rather than null.
                            var participants = metadata?.MultipartyChatParticipants ?? Enumerable.Empty<MultipartyChatParticipant>();

                            Logger.Verbose("Handling multiparty conversation state change for joined multiparty conversation '{0}' from '{1}' to '{2}' with '{3}' joined participants as the transition was initiated by a remote event.", chatId, previousState, newState, participants.Count());

                            EventUtilities.SafeRaise(this, ref MultipartyChatJoined, new MultipartyChatJoinedEventArgs(chatId, participants));
                            break;
                        }

                        default:
                        {
                            Logger.Verbose("Ignoring multiparty conversation state change for joined multiparty conversation '{0}' from '{1}' to '{2}' as the transition was not initiated by a remote event.", chatId, previousState, newState);
                            break;
                        }
                    }
                    break;
                }
                case MultipartyConversationState.EscalatingRemotely:
                {
                    var metadata = stateChangedEventArgs.Metadata as RemoteEscalationMetadata;
                    // Both values are null when the metadata is missing; the event is raised with
                    // them anyway.
                    var escalatedChatId = metadata?.OriginatorPrivateConversationId;
                    var subject = metadata?.Subject;

                    Logger.Verbose("Handling multiparty conversation state change for escalating multiparty conversation '{0}' from '{1}' to '{2}' from originating private conversation '{3}' by propagating escalation notification.", chatId, previousState, newState, escalatedChatId);
                    EventUtilities.SafeRaise(this, ref MultipartyChatEscalationStarted, new MultipartyChatEscalationStartedEventArgs(chatId, escalatedChatId, subject));
                    break;
                }
                case MultipartyConversationState.InLobby:
                {
                    switch (stateChangedEventArgs.PreviousState)
                    {
                        // Only an automatic join that lands in the lobby is announced; other
                        // routes into the lobby raise nothing.
                        case MultipartyConversationState.AutoJoining:
                            Logger.Verbose("Handling multiparty conversation state change for multiparty conversation '{0}' from '{1}' to '{2}' by propagating lobby entry notification as the transtition was initiated by a remote event.", chatId, previousState, newState);
                            EventUtilities.SafeRaise(this, ref MultipartyChatLobbyEntered, new MultipartyChatLobbyEnteredEventArgs(chatId));
                            break;

                        default:
                            Logger.Verbose("Handling multiparty conversation state change for multiparty conversation '{0}' from '{1}' to '{2}' by taking no action as the transtition was not initiated by a remote event.", chatId, previousState, newState);
                            break;
                    }
                    break;
                }

                default:
                {
                    Logger.Verbose("Handling multiparty conversation state change for multiparty conversation '{0}' from '{1}' to '{2}' by taking no action.", chatId, previousState, newState);
                    break;
                }
            }
        }

        /// <summary>
        /// Performs cleanup of the specified multiparty conversation including disposal and if
        /// applicable deregistration of event handlers.
        /// </summary>
        /// <param name="multipartyConversation"> The multiparty conversation to cleanup. </param>
        private void CleanUpConversation(IMultipartyConversation multipartyConversation)
        {
            // This does not remove the map entry; callers that need the entry gone remove it
            // themselves before calling here.
            AssertionHelper.NotNull(multipartyConversation, "multipartyConversation");

            Logger.Verbose("Cleaning up multiparty conversation '{0}' by removing event handlers and disposing conversation.", multipartyConversation.MultipartyConversationId);

            // Handlers are detached before disposal, so any events the conversation raises while
            // disposing do not reach this manager.
            UnregisterConversationEventHandlers(multipartyConversation);            
            
            multipartyConversation.Dispose();

            Logger.Info("Finished removal and cleanup of multiparty conversation '{0}'.", multipartyConversation.MultipartyConversationId);
        }

        /// <summary>
        /// Registers for event handlers on the specified multiparty conversation.
        /// </summary>
        /// <param name="multipartyConversation"> The multiparty conversation. </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyConversation"/> is <c>null</c>.
        /// </exception>
        private void RegisterConversationEventHandlers(IMultipartyConversation multipartyConversation)
        {
            AssertionHelper.NotNull(multipartyConversation, "multipartyConversation");
            
            // The handler sets here and in UnregisterConversationEventHandlers must stay
            // identical, or disposed conversations would keep this manager alive.
            multipartyConversation.MessageReceived += OnMessageReceived;
            multipartyConversation.StateChanged += OnStateChanged;
            multipartyConversation.ParticipantsChanged += OnParticipantsChanged;
            multipartyConversation.RemoteComposingStateChanged += OnRemoteComposingStateChanged;

            multipartyConversation.CallOfferReceived += OnCallOfferReceived;
            multipartyConversation.CallAnswerReceived += OnCallAnswerReceived;
            multipartyConversation.CallEnded += OnCallEnded;

            multipartyConversation.ActiveModalitiesChanged += OnActiveModalitiesChanged;
            multipartyConversation.ParticipantModalitiesChanged += OnParticipantModalitiesChanged;
        }

        /// <summary>
        /// Handles multiparty chat participants changed event.
        /// </summary>
        /// <param name="sender"> The conversation. </param>
        /// <param name="multipartyChatParticipantsChangedEventArgs">
        ///     The <see cref="MultipartyChatParticipantsChangedEventArgs"/> that contains event data.
        /// </param>
        private void OnParticipantsChanged(object sender, MultipartyChatParticipantsChangedEventArgs multipartyChatParticipantsChangedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref MultipartyChatParticipantsChanged, multipartyChatParticipantsChangedEventArgs);
        }

        /// <summary>
        /// Deregisters any event handlers on the specified multiparty conversation.
        /// </summary>
        /// <param name="multipartyConversation"> The multiparty conversation. </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="multipartyConversation"/> is <c>null</c>.
        /// </exception>
        private void UnregisterConversationEventHandlers(IMultipartyConversation multipartyConversation)
        {
            AssertionHelper.NotNull(multipartyConversation, "multipartyConversation");

            multipartyConversation.MessageReceived -= OnMessageReceived;
            multipartyConversation.StateChanged -= OnStateChanged;
            multipartyConversation.ParticipantsChanged -= OnParticipantsChanged;
            multipartyConversation.RemoteComposingStateChanged -= OnRemoteComposingStateChanged;
            multipartyConversation.CallOfferReceived -= OnCallOfferReceived;
            multipartyConversation.CallAnswerReceived -= OnCallAnswerReceived;
            multipartyConversation.CallEnded -= OnCallEnded;
            multipartyConversation.ActiveModalitiesChanged -= OnActiveModalitiesChanged;
            multipartyConversation.ParticipantModalitiesChanged -= OnParticipantModalitiesChanged;
        }

        /// <summary>
        /// Handles local endpoint available event.
        /// </summary>
        /// <param name="sender"> The dependency. </param>
        /// <param name="eventArgs"> The event data. </param>
        private void OnLocalEndpointAvailable(object sender, EventArgs eventArgs)
        {
            // This assumes Dependency is non-null when the event fires. If the event fires more
            // than once, the invitation handler is attached more than once.
            localEndpointResolver.Dependency.ConferenceInvitationReceived += OnConferenceInvitationReceived;
        }

        /// <summary>
        /// Handles conference invitation received event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="conferenceInvitationReceivedEventArgs"> The event data. </param>
        private void OnConferenceInvitationReceived(object sender, WrappedConferenceInvitationReceivedEventArgs conferenceInvitationReceivedEventArgs)
        {
            var invitation = conferenceInvitationReceivedEventArgs.ConferenceInvitation;

            // Audio counts only when multiparty audio is enabled; otherwise an audio-only
            // invitation is declined.
            var isAudioRequestedAndSupported = isMultipartyAudioEnabled &&
                                               invitation.AvailableMediaTypes.Contains(WrappedMediaType.Audio, StringComparer.OrdinalIgnoreCase);

            // An invitation is accepted when it offers instant messaging, or audio while audio is
            // enabled. For example, with audio disabled, an invitation offering only audio is
            // declined, while one offering audio and messaging is accepted.
            if (!invitation.AvailableMediaTypes.Contains(WrappedMediaType.Message, StringComparer.OrdinalIgnoreCase)
                && !isAudioRequestedAndSupported)
            {
                DeclineConferenceInvitation(invitation);
                return;
            }

            try
            {
                // The conference's own conversation ID is not used as the key; every incoming
                // invitation gets a fresh local ID.
                var multipartyChatId = CreateMultipartyChatId();
                Logger.Verbose("Handling incoming multiparty chat invitation for conversation with ID '{0}' by creating and initializing multiparty chat with ID '{1}'.", invitation.Conversation.Id, multipartyChatId);

                var multipartyConversation = multipartyConversationFactory.CreateMultipartyConversation(multipartyChatId, invitation.Conversation.Subject, localEndpointResolver.Dependency);

                // Handlers are attached before the ID is claimed, so a duplicate ID below returns
                // after disposing this instance.
                RegisterConversationEventHandlers(multipartyConversation);

                if (!conversations.TryAdd(multipartyChatId, multipartyConversation))
                {
                    Logger.Verbose("Abandoning creating incoming multiparty chat '{0}' as a multiparty chat with this ID already exists.", multipartyChatId);
                    multipartyConversation.Dispose();
                    return;
                }

                // Any state change this call raises, such as Incoming, is delivered through the
                // handlers attached above.
                multipartyConversation.InitializeWithInvitation(invitation);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to handle incoming multiparty chat invitation for conversation with ID '{0}' as the conversation could not be created, see the exception for details.", exception, invitation.Conversation.Id);
            }
        }

        /// <summary>
        /// Handles message received event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="messageReceivedEventArgs"> The event data. </param>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref MessageReceived, messageReceivedEventArgs);
        }

        
        /// <summary>
        /// Handles multiparty chat escalation requested event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="multipartyChatEscalationRequestedEventArgs"> The event data. </param>
        private void OnMultipartyChatEscalationRequested(object sender, MultipartyChatEscalationRequestedEventArgs multipartyChatEscalationRequestedEventArgs)
        {
            // The ID is generated locally; the remote user ID is logged in its place because the
            // event carries no chat ID.
            var multiPartyChatId = CreateMultipartyChatId();
            Logger.Verbose("Handling escalation requested for conversation with ID '{0}' by creating multiparty with ID '{1}' and escalating the conversation.", multipartyChatEscalationRequestedEventArgs.RemoteUserId, multiPartyChatId);

            var multipartyConversation = multipartyConversationFactory.CreateMultipartyConversation(multiPartyChatId, multipartyChatEscalationRequestedEventArgs.Conversation.Subject, localEndpointResolver.Dependency);

            // Here the ID is claimed before handlers are attached, so on a duplicate only disposal
            // is needed.
            if (!conversations.TryAdd(multiPartyChatId, multipartyConversation))
            {
                Logger.Verbose("Abandoning creating incoming multiparty chat '{0}' as a multiparty chat with this ID already exists.", multiPartyChatId);
                multipartyConversation.Dispose();
                return;
            }

            RegisterConversationEventHandlers(multipartyConversation);

            try
            {
                // Only InvalidOperationException and TimeoutException are handled; any other
                // exception reaches whatever raised the escalation request.
                multipartyConversation.InitializeWithRemoteEscalatingConversation(
                    multipartyChatEscalationRequestedEventArgs.Conversation,
                    multipartyChatEscalationRequestedEventArgs.RemoteUserId);
            }
            catch (InvalidOperationException exception)
            {   
                // Cleanup detaches handlers and disposes the conversation, but the map entry added
                // above is not removed here.
                CleanUpConversation(multipartyConversation);
                Logger.Error("Failed to handle multiparty chat escalation for conversation with ID '{0}' as the conversation could not be created. See the exception for details.", exception, multipartyChatEscalationRequestedEventArgs.RemoteUserId);
            }
            catch (TimeoutException exception)
            {   
                CleanUpConversation(multipartyConversation);
                Logger.Error("Failed to handle multiparty chat escalation for conversation with ID '{0}' as the operation timed out. See the exception for details.", exception, multipartyChatEscalationRequestedEventArgs.RemoteUserId);
            }
        }

        /// <summary>
        /// Handles remote composing state changed event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="composingStateChangedEventArgs"> The event data. </param>
        private void OnRemoteComposingStateChanged(object sender, ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref MultipartyChatRemoteComposingStateChanged, composingStateChangedEventArgs);
        }

        /// <summary>
        /// Handles call offer received event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="callOfferReceivedEventArgs"> The event data. </param>
        private void OnCallOfferReceived(object sender, CallOfferReceivedEventArgs callOfferReceivedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref CallOfferReceived, callOfferReceivedEventArgs);
        }

        /// <summary>
        /// Handles the call answer received event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="callAnswerReceivedEventArgs"> The event data. </param>
        private void OnCallAnswerReceived(object sender, CallAnswerReceivedEventArgs callAnswerReceivedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref CallAnswerReceived, callAnswerReceivedEventArgs);
        }

        /// <summary>
        /// Handles the call ended event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="callEndedEventArgs"> The <see cref="CallEndedEventArgs"/> that contains event data. </param>
        private void OnCallEnded(object sender, CallEndedEventArgs callEndedEventArgs)
        {
            EventUtilities.SafeRaise(this, ref CallEnded, callEndedEventArgs);
        }

        /// <summary>
        /// Handles active modalities changed event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="eventArgs"> The <see cref="MultipartyChatActiveModalitiesChangedEventArgs"/> that contains event data. </param>
        private void OnActiveModalitiesChanged(object sender, MultipartyChatActiveModalitiesChangedEventArgs eventArgs)
        {
            EventUtilities.SafeRaise(this, ref ActiveModalitiesChanged, eventArgs);
        }

        /// <summary>
        /// Handles participant modalities changed event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="eventArgs"> The <see cref="MultipartyChatParticipantModalitiesChangedEventArgs"/> that contains event data. </param>
        private void OnParticipantModalitiesChanged(object sender, MultipartyChatParticipantModalitiesChangedEventArgs eventArgs)
        {
            EventUtilities.SafeRaise(this, ref ParticipantModalitiesChanged, eventArgs);
        }
    }
}
