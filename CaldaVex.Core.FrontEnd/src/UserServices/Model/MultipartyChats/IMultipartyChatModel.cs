namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Multiparty;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
    using SupportedChatModalities = CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities;

    /// <summary>
    /// Contract of <see cref="MultipartyChatModel"/>, as its callers use it.
    /// </summary>
    internal interface IMultipartyChatModel : IDisposable
    {
        /// <summary>
        /// Every time the Multiparty Chat (and hence this instance) changes state, then this
        /// event is raised.
        /// </summary>
        event EventHandler<StateChangedEventArgs<MultipartyChatModelState>> MultipartyChatStateChanged;

        /// <summary>
        /// Every time the number of multiparty chat (and hence this instance) changes state, then this
        /// event is raised.
        /// </summary>
        event EventHandler<StateChangedEventArgs<int>> MultipartyChatParticipantCountChanged;

        /// <summary>
        /// An event raised when the active modalities of the multiparty chat
        ///	model has changed.
        /// </summary>
        event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> MultipartyChatActiveModalitiesChanged;

        /// <summary>
        /// Gets the unique identifier for this cache entry.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the subject for this multiparty chat.
        /// </summary>
        string Subject { get; }

        /// <summary>
        /// Gets the participant count of this multiparty chat.
        /// </summary>
        int ParticipantCount { get; }

        /// <summary>
        /// Gets the ID of the one-to-one conversation that created this chat as an escalation.
        /// </summary>
        string OriginatorPrivateChatId { get; }

        /// <summary>
        /// Gets the multiparty chat Id that refers to a multiparty chat in the
        /// underlying connector.
        /// </summary>
        string ConnectorMultipartyChatId { get; }

        /// <summary>
        /// Gets the state of this instance.
        /// </summary>
        MultipartyChatModelState State { get; }

        /// <summary>
        /// Gets the information about the last <see cref="MultipartyChatModelState.Ended"/> change of state,
        /// or <c>null</c> if the chat is not in that state.
        /// </summary>
        MultipartyChatStateChangeReason? LastStateChangeReason { get; }

        /// <summary>
        /// Gets the supported modalities in this chat.
        /// </summary>
        /// <remarks>
        /// It is to the responsibility of the controller
        /// that owns this instance to set its value.
        /// </remarks>
        SupportedChatModalities ActiveModalities { get; }

        /// <summary>
        /// Creates a new multiparty chat with this instance.
        /// </summary>
        /// <param name="userIds">
        /// The identifiers of the users to initially invite to the multiparty chat.
        /// </param>
        /// <exception cref="InvalidModelStateException">
        /// Thrown when this instance is not in a state in which it can initialize
        /// the multiparty chat.
        /// </exception>
        /// <remarks>
        /// This method can only be used to create a Direct Multiparty from the Local user. It Cannot
        /// be used to create a Collaborative Multiparty.
        /// </remarks>
        void Create(IEnumerable<string> userIds);

        /// <summary>
        /// Joins an existing multiparty chat with this instance.
        /// </summary>
        /// <remarks>
        /// The caller is only permitted to join multiparty chats
        /// once in the lifespan of an instance of this class, and it is only
        /// valid to transition to the state if this instance is not initialized.
        ///
        /// This method can only be used to join a Direct Multiparty as a remote user. It Cannot
        /// be used to join a Collaborative Multiparty.
        /// </remarks>
        void TryJoin();

        /// <summary>
        /// Initializes this instance as an existing multiparty chat.
        /// </summary>
        /// <exception cref="InvalidModelStateException">
        /// Thrown when this instance is already initialized.
        /// </exception>
        /// <remarks>
        /// <para>
        /// The caller is only permitted to initialize this instance
        /// once in its lifespan, and it is only valid to transition
        /// if the cache entry is presently in its idle state.
        /// </para>
        /// <para>
        /// You cannot use this methods to populate information about participants
        /// in an incoming multiparty chat as those property observations have not
        /// yeat occurred. Call this method as soon as a chat to a multiparty Id is
        /// received - to actually observe the multiparty chat further work is
        /// required and must be performed using the other <see cref="IMultipartyChatModel"/>
        /// methods).
        /// </para>
        /// </remarks>
        void InitializeAsIncoming();

        /// <summary>
        /// Initializes this instance as an existing escalating conversation.
        /// </summary>
        /// <param name="originatorPrivateChatId">
        /// The ID of the one-to-one conversation that created the multiparty chat as an escalation.
        /// </param>
        /// <exception cref="InvalidModelStateException">
        /// Thrown when this instance is already initialized.
        /// </exception>
        void InitializeAsEscalating(string originatorPrivateChatId);

        /// <summary>
        /// Escalate a chat between 2 participants to a multiparty chat.
        /// </summary>
        /// <param name="privateConversationId">
        /// The ID of the one-to-one conversation to which the escalation is being requested.
        /// </param>
        /// <param name="invitedUserIds">
        /// The Ids of the users to invite.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="invitedUserIds"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="InvalidModelStateException">
        /// Thrown when this instance is not in a state in which escalation is allowed.
        /// </exception>
        void EscalateMultipartyChat(string privateConversationId, IEnumerable<string> invitedUserIds);

        /// <summary>
        /// Closes this multiparty chat.
        /// </summary>
        void TryClose();
    }
}
