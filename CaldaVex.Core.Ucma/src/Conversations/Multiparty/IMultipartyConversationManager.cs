/*
 * Sets out the contract for handling multiparty chats addressed by string id: generating ids,
 * creating, joining, inviting, locally escalating a private chat, closing one chat or all of them,
 * messaging, and composing and read notifications. Instant-message-based calls are addressed by a
 * call id plus a chat id. Its events mirror those of IMultipartyConversation and add invitation
 * received, joined, ended, escalation started and lobby entered.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal interface IMultipartyConversationManager : IDisposable
    {
        event EventHandler<MessageReceivedEventArgs> MessageReceived;
        event EventHandler<MultipartyChatInvitationReceivedEventArgs> MultipartyChatInvitationReceived;
        event EventHandler<MultipartyChatJoinedEventArgs> MultipartyChatJoined;
        event EventHandler<MultipartyChatEndedEventArgs> MultipartyChatEnded;
        event EventHandler<MultipartyChatParticipantsChangedEventArgs> MultipartyChatParticipantsChanged;
        event EventHandler<MultipartyChatEscalationStartedEventArgs> MultipartyChatEscalationStarted;
        event EventHandler<ComposingStateChangedEventArgs> MultipartyChatRemoteComposingStateChanged;
        event EventHandler<MultipartyChatLobbyEnteredEventArgs> MultipartyChatLobbyEntered;
        event EventHandler<CallEndedEventArgs> CallEnded;
        event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;
        event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        // Multiparty call event handlers
        event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> ActiveModalitiesChanged;
        event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> ParticipantModalitiesChanged;

        /// <summary>
        /// CreateMultipartyChatAsync takes the chat id as a parameter instead of returning one, and
        /// CreateMultipartyChatId is the only member here that generates chat ids.
        /// </summary>
        string CreateMultipartyChatId();
        Task<MultipartyChatCreationResult> CreateMultipartyChatAsync(string multipartyChatId, IEnumerable<string> userIds, string subject);
        Task<IMultipartyChatJoinResult> JoinMultipartyChatAsync(string multipartyChatId);
        /// <summary>
        /// Despite lacking the Async suffix, this returns a dictionary of per-entry invitation
        /// tasks, like IMultipartyConversation.InviteUsersAsync.
        /// </summary>
        IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteUsers(string multipartyChatId, IEnumerable<string> userIds);
        /// <summary>
        /// Local escalation needs both the id of the private chat being escalated and the id of the
        /// new multiparty chat.
        /// </summary>
        Task<MultipartyChatEscalationResult> EscalateLocallyAsync(string privateChatId, string multipartyChatId, string subject, IEnumerable<string> userIds);
        void CloseAllMultipartyChats();
        void CloseChat(string multipartyId);
        Task<IMessage> SendMessageAsync(string multipartyId, IMessageContent message);
        void NotifyComposing(string multipartyChatId);
        void NotifyNotComposing(string multipartyChatId);
        void NotifyRead(string multipartyChatId);

        // Instant Message based calling methods
        string CreateCallId();
        /// <summary>
        /// The call operations here take the call id first and the chat id second, while their
        /// IMultipartyConversation counterparts take only the call id.
        /// </summary>
        Task StartCallAsync(string callId, string multipartyChatId, string initialOffer);
        void EndCall(string callId, string multipartyChatId);
        Task RenegotiateCallAsync(string callId, string multipartyChatId, string initialOffer);
        Task SendCallAnswerAsync(string callId, string multipartyChatId, string answer);

    }
}
