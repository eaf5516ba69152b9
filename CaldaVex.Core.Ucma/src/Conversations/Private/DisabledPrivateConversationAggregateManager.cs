/*
 * Stands in for the private conversation manager when instant messaging is disabled. Adding or
 * removing a handler on any of its events is accepted and ignored, so no handler is stored or ever
 * raised. Dispose and CloseAllChats do nothing, and every other operation throws
 * NotSupportedException. This lets callers create and shut down this object like a working
 * manager, but any chat, file or call operation fails.
 */
namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;

    /// <summary>
    ///     Implements an interface for managing conversations with remote users that throws exceptions for its operations.
    /// </summary>
    internal sealed class DisabledPrivateConversationAggregateManager : IPrivateConversationAggregateManager
    {
        #region IPrivateConversationAggregateManager Events
        /// <inheritdoc/>
        public event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            // The empty accessors discard the handler, and no field backs the event, so there is
            // nothing to raise and no reference is kept.
            add { }
            remove { }
        }

        /// <inheritdoc/>
        public event EventHandler<IncomingChatStateChangedEventArgs> IncomingChatStateChanged
        {
            // Same pattern as MessageReceived: subscribing succeeds, but the handler is never
            // called.
            add { }
            remove { }
        }

        /// <inheritdoc />
        public event EventHandler<ComposingStateChangedEventArgs> ComposingStateChanged
        {
            add { }
            remove { }
        }

        /// <inheritdoc/>
        public event EventHandler<MultipartyChatEscalationRequestedEventArgs> MultipartyChatEscalationRequested
        {
            add { }
            remove { }
        }

        /// <inheritdoc/>
        public event EventHandler<IncomingCallReceivedEventArgs> IncomingCallReceived
        {
            // The call-related events are ignored the same way as the chat events, while the call
            // methods below throw.
            add { }
            remove { }
        }

        /// <inheritdoc/>
        public event EventHandler<CallEndedEventArgs> CallEnded
        {
            add { }
            remove { }
        }

        /// <inheritdoc/>
        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived
        {
            add { }
            remove { }
        }

        /// <inheritdoc/>
        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived
        {
            add { }
            remove { }
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        ///     Releases all resources held by the current instance.
        /// </summary>
        public void Dispose()
        {
            // ignored
        }

        #endregion

        /// <inheritdoc />
        public Task AcceptChatRequestAsync(IRequestId requestId)
        {
            // This method is not async, so the exception is thrown at the call itself rather than
            // stored in a faulted task for the awaiter.
            throw new NotSupportedException("Cannot accept chat request as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public void CloseChat(string remoteUserId)
        {
            // Closing one chat throws, while CloseAllChats returns quietly; only the bulk close
            // can be called whatever the setting.
            throw new NotSupportedException("Cannot close chat as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public void CloseAllExistingCalls(bool includeIncomingCalls)
        {
            // This throws for both values of includeIncomingCalls.
            throw new NotSupportedException("Cannot close all chats as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public void SetDeclineIncomingInstantMessagingCalls(bool declineIncomingInstantMessagingCalls)
        {
            // This throws even for false, so the decline setting cannot be changed in either
            // direction.
            throw new NotSupportedException("Cannot decline incoming instant messaging calls as instant messaging is disabled.");
        }
        
        /// <inheritdoc/>
        public void CloseAllChats()
        {
        }

        /// <inheritdoc/>
        public Task DeclineChatRequestAsync(IRequestId requestId)
        {
            // As with accepting, the exception is thrown before any task exists.
            throw new NotSupportedException("Cannot decline chat request as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public Task<FileTransferResponse> DownloadFileAsync(string remoteUserId, IFileId fileId)
        {
            // Downloading throws before the remote user or file ID is looked at.
            throw new NotSupportedException("Cannot download file as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(string remoteUserId, int messageCount)
        {
            // This throws for every messageCount, including zero, rather than returning an empty
            // history.
            throw new NotSupportedException("Cannot get recent conversation history as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public void NotifyComposing(string remoteUserId)
        {
            // The composing, not-composing and read notifications all throw; unlike CloseAllChats,
            // they are not silently ignored.
            throw new NotSupportedException("Cannot notify composing as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public void NotifyNotComposing(string remoteUserId)
        {
            throw new NotSupportedException("Cannot notify not composing as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public void NotifyRead(string remoteUserId)
        {
            throw new NotSupportedException("Cannot notify read as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public void OpenChat(string remoteUserId)
        {
            // Opening a chat throws before any remote user lookup.
            throw new NotSupportedException("Cannot open chat as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public Task<IMessage> SendMessageAsync(string remoteUserId, IMessageContent message)
        {
            throw new NotSupportedException("Cannot send instant message as instant messaging is disabled.");
        }

        /// <inheritdoc />
        public IConversation TakeConversationToEscalate(string privateChatId)
        {
            // Escalation throws, so no conversation is ever handed out for escalation.
            throw new NotSupportedException("Cannot escalate chat as instant messaging is disabled.");
        }

        /// <inheritdoc/>
        public Task<FileTransferResponse> UploadFileAsync(string fileName, string remoteUserId, Stream content)
        {
            // The content stream is neither read nor disposed, so it remains the caller's to
            // close.
            throw new NotSupportedException("Cannot upload file as instant messaging is disabled.");
        }

        /// <inheritdoc />
        public string CreateCallId()
        {
            // The messages from here on mention private conversations instead of instant
            // messaging, but the behaviour is the same: every call operation throws.
            throw new NotSupportedException("Cannot create a call ID as private conversations are not supported.");
        }

        /// <inheritdoc />
        public Task StartCallAsync(string callId, string chatId, string initialOffer)
        {
            throw new NotSupportedException("Cannot start an audio call as private conversations are not supported.");
        }

        /// <inheritdoc />
        public void EndCall(string callId, string chatId)
        {
            throw new NotSupportedException("Cannot end an audio call as private conversations are not supported.");
        }

        /// <inheritdoc />
        public Task RenegotiateCallAsync(string callId, string chatId, string initialOffer)
        {
            throw new NotSupportedException("Cannot renegotiate an audio call as private conversations are not supported.");
        }

        /// <inheritdoc />
        public Task SendCallAnswerAsync(string callId, string chatId, string answer)
        {
            throw new NotSupportedException("Cannot send an audio call answer as private conversations are not supported.");
        }

        /// <inheritdoc />
        public Task AcceptCallAsync(string callId, string chatId)
        {
            // Accept and reject both throw, so no call can be answered either way here;
            // IncomingCallReceived is never raised to announce one.
            throw new NotSupportedException("Cannot accept an audio call as private conversations are not supported.");
        }

        /// <inheritdoc />
        public void RejectCall(string callId, string chatId)
        {
            throw new NotSupportedException("Cannot reject an audio call as private conversations are not supported.");
        }
    }
}
