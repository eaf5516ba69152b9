/*
 * Sets out the contract for a single multiparty conversation. It is initialised either from a
 * conference invitation or from a remote private conversation that is escalating. It is then
 * joined, created on a new wrapped conversation, or escalated locally from a private conversation
 * with a list of user ids. MultipartyConversationState tracks its progress and StateChanged
 * reports each transition, alongside events for messages, participants, composing state, calls and
 * modalities. Messaging, composing, read and instant-message-based call operations are available,
 * and TryClose reports its outcome as a bool instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal interface IMultipartyConversation : IDisposable
    {
        event EventHandler<StateChangedEventArgs<MultipartyConversationState>> StateChanged;

        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        event EventHandler<MultipartyChatParticipantsChangedEventArgs> ParticipantsChanged;

        event EventHandler<ComposingStateChangedEventArgs> RemoteComposingStateChanged;

        // Calling Event handlers
        event EventHandler<CallEndedEventArgs> CallEnded;

        event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        // Multiparty call event handlers
        event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> ActiveModalitiesChanged;

        event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> ParticipantModalitiesChanged;

        string MultipartyConversationId { get; }
        string Subject { get; }
        MultipartyConversationState State { get; }

        void InitializeWithInvitation(IWrappedConferenceInvitation conferenceInvitation);
        void InitializeWithRemoteEscalatingConversation(IWrappedConversation originatorPrivateConversation, string originatorPrivateConversationId);
        Task<IMultipartyChatJoinResult> JoinAsync();
        Task CreateAsync(IWrappedConversation newConversation);
        Task<MultipartyChatEscalationResult> EscalateLocallyAsync(IWrappedConversation privateConversation, IEnumerable<string> userIds);
        /// <summary>
        /// Returns a string-keyed dictionary holding one MultipartyChatInvitationResult task per
        /// entry, rather than one task for the whole batch, so each invitation completes or faults
        /// on its own.
        /// </summary>
        IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteUsersAsync(IEnumerable<string> userIds, string message);
        Task<IMessage> SendMessageAsync(IMessageContent messageContent);
        void NotifyComposing();
        void NotifyNotComposing();
        void NotifyRead();

        // Instant Message based calling methods
        Task StartCallAsync(string callId, string initialOffer);
        /// <summary>
        /// EndCall is synchronous, while the other call operations return tasks.
        /// </summary>
        void EndCall(string callId);
        Task SendCallAnswerAsync(string callId, string answer);
        Task RenegotiateCallAsync(string callId, string initialOffer);

        bool TryClose();        
    }
}
