/*
 * Removes entries from the shared session model once a response that reported an end state has
 * been handled: an Idle private chat, a left group, an ended multiparty chat, left multiparty
 * participants or a terminated call. Each Handle method looks only at the updates of its own
 * response type and removes nothing else. Except for calls, removal also needs the model's current
 * state to still match the end state, so state that changed after the response was built is kept.
 * Every entry is looked up with HasModel before GetModel, so ids already removed are skipped
 * quietly.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// Defines a policy that is able to respond to successful responses.
    /// </summary>
    internal sealed class SuccessfulResponsePolicy : ISuccessfulResponsePolicy
    {
        #region Fields

        /// <summary>
        /// The <see cref="ISessionModel"/> for the policy.
        /// </summary>
        private readonly ISessionModel sessionModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SuccessfulResponsePolicy class with the given arguments.
        /// </summary>
        /// <param name="sessionModel">The <see cref="ISessionModel"/> of the session.</param>
        public SuccessfulResponsePolicy(ISessionModel sessionModel)
        {
            // Checking here lets every Handle method use the session model without its own null
            // check.
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            this.sessionModel = sessionModel;
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public void Handle(PrivateChatStateUpdateResponse privateChatStateUpdateResponse)
        {
            AssertionHelper.NotNull(privateChatStateUpdateResponse, "privateChatStateUpdateResponse");

            // Only an Idle response can lead to removal; any other sent state returns early and
            // leaves the private chat model in place.
            var chatId = privateChatStateUpdateResponse.ChatId;
            var privateChatState = privateChatStateUpdateResponse.State;
            if (privateChatState != PrivateChatState.Idle)
            {
                Logger.Verbose("Handling successful sending of private chat state update response for private chat '{0}' for state '{1}' by taking no action as the state is not Idle.", chatId, privateChatState);
                return;
            }

            // The model may already have been removed, so this check keeps GetModel from being
            // called for a missing id.
            if (!this.sessionModel.PrivateChatStates.HasModel(chatId))
            {
                Logger.Verbose("Handling successful sending of Idle private chat state update response for private chat '{0}' by taking no action as the model no longer exists.", chatId, privateChatState);
                return;
            }

            // The current model state decides, not the sent one. For example, if Idle was sent but
            // the model now holds a non-Idle state, the model is kept so later updates for that
            // chat still have it.
            var currentState = this.sessionModel.PrivateChatStates.GetModel(chatId).PrivateChatState;
            if (currentState == PrivateChatState.Idle)
            {
                Logger.Verbose("Handling successful sending of Idle private chat state update response for Idle private chat '{0}' by removing private chat model.", chatId);
                this.sessionModel.PrivateChatStates.RemovePrivateChatStateModel(chatId);
            }
            else
            {
                Logger.Verbose("Handling successful sending of Idle private chat state update response for conversation '{0}' by not removing private chat model as the current state is '{1}'.", chatId, currentState);
            }
        }

        /// <inheritdoc/>
        public void Handle(GroupsUpdatesResponse groupsUpdatesResponse)
        {
            AssertionHelper.NotNull(groupsUpdatesResponse, "groupsUpdatesResponse");

            // Each group key is handled on its own, so one response can remove some groups and
            // keep others.
            foreach (var groupId in groupsUpdatesResponse.GroupUpdates.Keys)
            {
                var joinedStateUpdates = groupsUpdatesResponse.GroupUpdates[groupId].OfType<JoinedStateUpdate>();
                // A group is removed only when an Idle (left) update was sent, the model still exists and
                // its current state is internal, so a group rejoined since the update was queued
                // is kept.
                if (joinedStateUpdates.Any(joinedStateUpdate => joinedStateUpdate.JoinedState == JoinedState.Idle && this.sessionModel.Groups.HasModel(groupId) && this.sessionModel.Groups.GetModel(groupId).State.IsInternalGroupState()))
                {
                    // The conversation messages, group participants and group entries are all
                    // keyed by the same group id and are removed together.
                    this.sessionModel.ConversationMessages.RemoveConversation(groupId);
                    this.sessionModel.GroupParticipants.RemoveGroup(groupId);
                    this.sessionModel.Groups.RemoveGroup(groupId);
                }
            }
        }

        /// <inheritdoc/>
        public void Handle(MultipartyChatsUpdateResponse multipartyChatsUpdateResponse)
        {
            AssertionHelper.NotNull(multipartyChatsUpdateResponse, "multipartyChatsUpdateResponse");

            // A multiparty chat is removed only when a sent state update is Ended and the model's
            // own state is also Ended.
            foreach (var multipartyId in multipartyChatsUpdateResponse.MultipartyChatUpdates.Keys)
            {
                var stateUpdates = multipartyChatsUpdateResponse.MultipartyChatUpdates[multipartyId].OfType<MultipartyChatStateUpdate>();
                if (stateUpdates.Any(stateUpdate => stateUpdate.State == MultipartyChatState.Ended && this.sessionModel.MultipartyChats.HasModel(multipartyId) && this.sessionModel.MultipartyChats.GetModel(multipartyId).State == MultipartyChatModelState.Ended))
                {
                    this.sessionModel.MultipartyChats.RemoveMultipartyChat(multipartyId);
                }
            }
        }

        /// <inheritdoc/>
        public void Handle(MultipartyChatParticipantsUpdateResponse multipartyChatParticipantsUpdateResponse)
        {
            AssertionHelper.NotNull(multipartyChatParticipantsUpdateResponse, "multipartyChatParticipantsUpdateResponse");

            // No participants model exists for this chat, so there is nothing to remove.
            if (!this.sessionModel.MultipartyChatParticipants.HasModel(multipartyChatParticipantsUpdateResponse.MultipartyChatId))
            {
                return;
            }

            IMultipartyChatParticipantsModel participantsModel = this.sessionModel.MultipartyChatParticipants.GetModel(multipartyChatParticipantsUpdateResponse.MultipartyChatId);
            // For each updated participant, only state updates are kept. An id is selected when
            // any update moves it to Left and the model still holds that participant in its own
            // Left state. The protocol and model enums share a name, so both are fully qualified.
            // ToList builds the whole id list before the model is changed.
            var removedParticipantIds = multipartyChatParticipantsUpdateResponse.MultipartyChatParticipantsUpdate.UpdatedParticipants.
                Select(kvp => new KeyValuePair<string, IEnumerable<MultipartyChatParticipantStateUpdate>>(kvp.Key, kvp.Value.OfType<MultipartyChatParticipantStateUpdate>())).
                Where(kvp => kvp.Value.Any(u => u.NewState == CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty.MultipartyChatParticipantState.Left) && participantsModel.ChatParticipantsById.ContainsKey(kvp.Key) && participantsModel.ChatParticipantsById[kvp.Key].State == CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants.MultipartyChatParticipantState.Left).
                Select(pair => pair.Key).ToList();

            // RemoveParticipants is called only when at least one participant matched.
            if (removedParticipantIds.Any())
            {
                participantsModel.RemoveParticipants(removedParticipantIds);
            }
        }

        /// <inheritdoc/>
        public void Handle(CallUpdatedResponse callUpdatedResponse)
        {
            AssertionHelper.NotNull(callUpdatedResponse, "callUpdatedResponse");

            // Each call update entry is handled on its own; call ids with no model are skipped.
            foreach (var kvp in callUpdatedResponse.CallUpdates)
            {
                var callId = kvp.Key;
                var updates = kvp.Value;
                // If we have a model for the call
                if (this.sessionModel.Calls.HasModel(callId))
                {
                    // Only once the 'Terminated' state update has been sent do we remove the model
                    if (!updates.OfType<CallStateUpdate>().All(update => !(update.NewState == CallState.Terminated)))
                    {
                        this.sessionModel.Calls.RemoveCallModel(callId);       
                    }
                }
            }
        }

        #endregion
    }
}
