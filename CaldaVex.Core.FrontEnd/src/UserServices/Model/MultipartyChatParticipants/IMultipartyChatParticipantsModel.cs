namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Multiparty;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
    using MultipartyChatInvitationResult = CaldaVex.Core.Collaboration.Connectors.MultipartyChatInvitationResult;
    using SupportedChatModalitiesFrontEnd = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty.SupportedChatModalities;
    using SupportedChatModalitiesConnector = CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities;
    using ConnectorMultipartyChatParticipantState = CaldaVex.Core.Collaboration.Model.Multiparty.MultipartyChatParticipantState;
    using ConnectorMultipartyChatParticipantModalitiesChangedEventArgs = CaldaVex.Core.Collaboration.Connectors.MultipartyChatParticipantModalitiesChangedEventArgs;

    /// <summary>
    /// Contract of <see cref="MultipartyChatParticipantsModel"/>, as its callers use it.
    /// </summary>
    internal interface IMultipartyChatParticipantsModel : IDisposable
    {
        /// <summary>
        /// Event raised when the state of the multiparty chat participants changed.
        /// </summary>
        event EventHandler<MultipartyChatParticipantsStateChangedEventArgs> MultipartyChatParticipantsStateChanged;

        /// <summary>
        /// Event raised when the modalities for a multiparty chat participant change.
        /// </summary>
        event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> MultipartyChatParticipantModalitiesChanged;

        /// <summary>
        /// The ID of the multiparty chat containing the chat participants.
        /// </summary>
        string MultipartyChatId { get; }

        /// <summary>
        /// The ID of the connector multiparty chat containing the chat participants.
        /// </summary>
        string ConnectorMultipartyChatId { get; }

        /// <summary>
        /// The chat participants by their user ID.
        /// </summary>
        IReadOnlyDictionary<string, MultipartyChatParticipantModel> ChatParticipantsById { get; }

        /// <summary>
        /// Determine whether a user is in the multiparty chat.
        /// </summary>
        /// <param name="userId">The ID of the user to check.</param>
        /// <returns>True if the user is in the multiparty chat, false otherwise.</returns>
        bool IsInMultipartyChat(string userId);

        /// <summary>
        /// Sets multiparty chat participants as the initial participants joining.
        /// This is only called immediately after creating the participants model.
        /// </summary>
        /// <param name="participantIds">The IDs of the multiparty chat participants that are the initial participants joining.</param>
        void SetInitialJoiningParticipants(IEnumerable<string> participantIds);

        /// <summary>
        /// Invites a multiparty chat users to the conversation.
        /// </summary>
        /// <param name="userIds">The IDs of users to invite to the chat.</param>
        void InviteUsers(IEnumerable<string> userIds);

        /// <summary>
        /// Initializes chat participants.
        /// Transitions this multiparty participants model into the Initialized state.
        /// </summary>
        /// <param name="localUserId">The ID of the local user.</param>
        /// <param name="joinedMultipartyChatParticipants">The participants that are already joined to this chat.</param>
        /// <param name="invitationTasksByParticipantId">The invitation tasks indexed by the participant IDs they apply to.</param>
        void Initialize(string localUserId, IEnumerable<MultipartyChatParticipant> joinedMultipartyChatParticipants, IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> invitationTasksByParticipantId);

        /// <summary>
        /// Tries to disable the participants model as the conversation is being closed.
        /// </summary>
        void TryDisableForClosing();

        /// <summary>
        /// Removes multiparty chat participants.
        /// </summary>
        /// <param name="participantIds">The IDs of participants to remove.</param>
        void RemoveParticipants(IEnumerable<string> participantIds);
    }
}
