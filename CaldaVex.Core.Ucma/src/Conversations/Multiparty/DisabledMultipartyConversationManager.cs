namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// An <see cref="IMultipartyConversationManager"/> implementation that throws <see cref="NotSupportedException"/>
    /// from all operations - it is used when multiparty conversation support is disabled.
    /// </summary>
    internal sealed class DisabledMultipartyConversationManager : IMultipartyConversationManager
    {
        // EVENTS //////////////////////////////////////////////////////////////////////////////////////////////////////

        public event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            // Subscribing to any event is accepted and discarded, so callers can wire handlers the
            // same way whether multiparty support is on or off; no event is ever raised.
            add { }
            remove { }
        }

        /// <summary>
        /// Invitations are never surfaced, so no caller reaches the join path through this manager.
        /// </summary>
        public event EventHandler<MultipartyChatInvitationReceivedEventArgs> MultipartyChatInvitationReceived
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Dropped like every other event here; an unsubscribe that never matched a subscribe is
        /// harmless.
        /// </summary>
        public event EventHandler<MultipartyChatJoinedEventArgs> MultipartyChatJoined
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Chats are never created here, so no chat ever ends and nothing is raised.
        /// </summary>
        public event EventHandler<MultipartyChatEndedEventArgs> MultipartyChatEnded
        {
            add { }
            remove { }
        }

        /// <summary>
        /// No chat exists, so participants never change.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantsChangedEventArgs> MultipartyChatParticipantsChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Escalation always throws below, so this event has no source.
        /// </summary>
        public event EventHandler<MultipartyChatEscalationStartedEventArgs> MultipartyChatEscalationStarted
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Remote typing state is not tracked when multiparty support is disabled.
        /// </summary>
        public event EventHandler<ComposingStateChangedEventArgs> MultipartyChatRemoteComposingStateChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Lobby entry only follows a join, and joining always throws.
        /// </summary>
        public event EventHandler<MultipartyChatLobbyEnteredEventArgs> MultipartyChatLobbyEntered
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Calls can never start, so no call ever ends.
        /// </summary>
        public event EventHandler<CallEndedEventArgs> CallEnded
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Answers are never received because no call exists.
        /// </summary>
        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Offers are never received because no call exists.
        /// </summary>
        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Dropped with the rest; there are no chats whose modalities could change.
        /// </summary>
        public event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> ActiveModalitiesChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Dropped with the rest; there are no participants whose modalities could change.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> ParticipantModalitiesChanged
        {
            add { }
            remove { }
        }

        // PUBLIC METHODS //////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Creates a new multiparty conversation ID.
        /// </summary>
        /// <returns>The new multiparty conversation ID.</returns>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public string CreateMultipartyChatId()
        {
            // Throws rather than returning a placeholder ID, so no caller can go on to use an ID
            // that refers to nothing.
            throw new NotSupportedException("Cannot create a multiparty conversation ID as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Creates a new multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat to create.</param>
        /// <param name="userIds">The collection of users to invite to the multipary conversation after creation.</param>
        /// <param name="subject">
        /// The locally-defined subject of the multiparty conversation for any user alerts which may appear, or
        /// <b>null</b> if no subject is required.
        /// </param>
        /// <returns>
        /// A <see cref="Task{TResult}"/> whose result will be information describing the multiparty chat
        /// creation and any failures which may have occurred.
        /// </returns>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public Task<MultipartyChatCreationResult> CreateMultipartyChatAsync(
            string multipartyChatId, IEnumerable<string> userIds, string subject)
        {
            // Throws synchronously instead of returning a faulted task, so the exception reaches
            // the caller before any await.
            throw new NotSupportedException("Cannot create multiparty conversation as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Joins a multiparty chat that we have been invited to. It is assumed that they have not already
        /// joined the chat.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multipary chat to join.</param>
        /// <returns>A <see cref="Task"/> that can be awaited for the join to complete.</returns>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public Task<IMultipartyChatJoinResult> JoinMultipartyChatAsync(string multipartyChatId)
        {
            // Throws synchronously, like the other task-returning methods here.
            throw new NotSupportedException("Cannot join multiparty conversation as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Invites a list of users to a multiparty conversation.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multipary chat to invite users to.</param>
        /// <param name="userIds">The list of users to invite.</param>
        /// <returns>
        /// A dictionary containing results of the invitation operation for each invited user. If a user
        /// could not be invited, no key for that user will be present in the dictionary.
        /// </returns>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteUsers(
            string multipartyChatId, IEnumerable<string> userIds)
        {
            // Throws rather than returning an empty dictionary, which a caller would read as every
            // user failing to be invited.
            throw new NotSupportedException("Cannot invite users to a multiparty conversation as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Escalates a private chat on the local client to a multiparty chat on the local client.
        /// </summary>
        /// <param name="privateChatId">The ID of the private chat to upgrade.</param>
        /// <param name="multipartyChatId">The ID to use for the new multiparty chat.</param>
        /// <param name="subject">
        /// The locally-defined subject to show for the multiparty chat in alerts, if any can appear in
        /// the lifetime of the multiparty chat.
        /// </param>
        /// <param name="userIds">The IDs of additional users to also invite.</param>
        /// <returns>
        /// A <see cref="Task"/> that can be awaited for the escalation process to complete. The
        /// task result details the newly-escalated multiparty chat and the users that could or could
        /// not be invited to the multiparty chat.
        /// </returns>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public Task<MultipartyChatEscalationResult> EscalateLocallyAsync(
            string privateChatId, string multipartyChatId, string subject, IEnumerable<string> userIds)
        {
            // The message text names instant messaging, unlike the other messages in this class.
            throw new NotSupportedException("Cannot escalate to multiparty conversation as instant messaging is disabled.");
        }

        /// <summary>
        /// Closes all multiparty chats atrificially. This method should be used in extreme circumstances
        /// only.
        /// </summary>
        public void CloseAllMultipartyChats()
        {
            // Do nothing
        }

        /// <summary>
        /// Closes a multiparty chat.
        /// </summary>
        /// <param name="multipartyId">The ID of the multiparty chat to close.</param>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public void CloseChat(string multipartyId)
        {
            // Unlike CloseAllMultipartyChats, which does nothing, closing a specific chat throws
            // because the ID cannot refer to an existing chat.
            throw new NotSupportedException("Cannot close multiparty conversation as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Sends a message to a multiparty chat.
        /// </summary>
        /// <param name="multipartyId">The identifier of the multipart chat.</param>
        /// <param name="message">The message to send.</param>
        /// <returns>A <see cref="Task"/> that can be awaited for the operation to complete.</returns>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public Task<IMessage> SendMessageAsync(string multipartyId, IMessageContent message)
        {
            // Throws synchronously instead of returning a faulted task.
            throw new NotSupportedException("Cannot send multiparty message as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Notifies that a participant in a multiparty chat is composing a message.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public void NotifyComposing(string multipartyChatId)
        {
            // Callers must not route typing notifications here; they throw rather than being
            // silently dropped.
            throw new NotSupportedException(
                "Cannot notify that a participant is composing a message as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Notifies that a participant in a multiparty chat is no longer composing a message.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public void NotifyNotComposing(string multipartyChatId)
        {
            // Same rule as NotifyComposing: the call throws rather than doing nothing.
            throw new NotSupportedException(
                "Cannot notify that a participant is now no longer composing a message as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Notifies the remote participants that we have read all of the messages in a multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public void NotifyRead(string multipartyChatId)
        {
            // Read receipts throw rather than being ignored.
            throw new NotSupportedException(
                "Cannot notify that a multiparty conversation is read as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Creates a new call ID.
        /// </summary>
        /// <returns>The new call ID.</returns>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public string CreateCallId()
        {
            // No call ID is ever produced, so none of the call methods below can be reached with a
            // valid ID.
            throw new NotSupportedException("Cannot create call ID as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Starts a call in a multiparty chat. The call must not already be underway.
        /// </summary>
        /// <param name="callId">The ID of the call to start.</param>
        /// <param name="multipartyChatId">The ID of the multiparty chat in which to start the call.</param>
        /// <param name="initialOffer">The initial offer.</param>
        /// <returns>A <see cref="Task"/> that can be awaited for the offer to be put to transport.</returns>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public Task StartCallAsync(string callId, string multipartyChatId, string initialOffer)
        {
            // Throws synchronously instead of returning a faulted task.
            throw new NotSupportedException(
                "Cannot start a call in a multiparty conversation as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Ends a call in a multiparty chat. The call must already be underway.
        /// </summary>
        /// <param name="callId">The ID of the call to end.</param>
        /// <param name="multipartyChatId">The the multiparty chat in which the call is taking place.</param>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public void EndCall(string callId, string multipartyChatId)
        {
            // Throws even though no call can be underway.
            throw new NotSupportedException(
                "Cannot end a call in a multiparty conversation as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Sends an offer to renegotiate call parameters in a multiparty conversation in which the call is
        /// already underway.
        /// </summary>
        /// <param name="callId">The ID of the call to renegotiate.</param>
        /// <param name="multipartyChatId">The ID of the multiparty chat in which the call is taking place.</param>
        /// <param name="initialOffer">The initial offer.</param>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public Task RenegotiateCallAsync(string callId, string multipartyChatId, string initialOffer)
        {
            // Throws synchronously instead of returning a faulted task.
            throw new NotSupportedException(
                "Cannot renegotiate a call in a multiparty conversation as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Sends a call answer in a multiparty chat.
        /// </summary>
        /// <param name="callId">The ID of the call to which to send the answer.</param>
        /// <param name="multipartyChatId">The ID of the multiparty chat in which the call is take place.</param>
        /// <param name="answer">The answer.</param>
        /// <exception cref="NotSupportedException">Always thrown by this implementation.</exception>
        public Task SendCallAnswerAsync(string callId, string multipartyChatId, string answer)
        {
            // Throws synchronously instead of returning a faulted task.
            throw new NotSupportedException(
                "Cannot send a call answer in a multiparty conversation as multiparty messaging is disabled.");
        }

        /// <summary>
        /// Releases any resources held by this object. Cancels any
        /// multiparty chats, conversations, calls etc.
        /// </summary>
        public void Dispose()
        {
            // Do nothing
        }
    }
}
