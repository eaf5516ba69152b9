using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using MultipartyChatInvitationResult = CaldaVex.Core.Collaboration.Connectors.MultipartyChatInvitationResult;
using SupportedChatModalitiesFrontEnd = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty.SupportedChatModalities;
using SupportedChatModalitiesConnector = CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities;
using ConnectorMultipartyChatParticipantState = CaldaVex.Core.Collaboration.Model.Multiparty.MultipartyChatParticipantState;
using ConnectorMultipartyChatParticipantModalitiesChangedEventArgs = CaldaVex.Core.Collaboration.Connectors.MultipartyChatParticipantModalitiesChangedEventArgs;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    /// <summary>
    /// Model for the collection of multiparty chat participants.
    /// </summary>
    internal sealed class MultipartyChatParticipantsModel : IMultipartyChatParticipantsModel
    {
        #region Private Read-Only Fields

        /// <summary>
        /// Describes the valid states transitions for multiparty chat participants model instances.
        /// </summary>
        private static readonly StateMachineFactory<MultipartyChatParticipantsModelState> StateMachineFactory =
            new StateMachineFactory<MultipartyChatParticipantsModelState>(MultipartyChatParticipantsModelState.Initial);

        /// <summary>
        /// Builds the static state machine description.
        /// </summary>
        static MultipartyChatParticipantsModel()
        {
            // Initial may go straight to Disabled or Disposed without ever being initialized.
            // Disabled can only move on to Disposed, so the model can never return to Initialized.
            StateMachineFactory
                .When(MultipartyChatParticipantsModelState.Initial)
                .CanTransition(MultipartyChatParticipantsModelState.Initialized)
                .CanTransition(MultipartyChatParticipantsModelState.Disabled)
                .CanTransition(MultipartyChatParticipantsModelState.Disposed);

            StateMachineFactory
                .When(MultipartyChatParticipantsModelState.Initialized)
                .CanTransition(MultipartyChatParticipantsModelState.Disabled)
                .CanTransition(MultipartyChatParticipantsModelState.Disposed);

            StateMachineFactory
                .When(MultipartyChatParticipantsModelState.Disabled)
                .CanTransition(MultipartyChatParticipantsModelState.Disposed);
        }

        /// <summary>
        /// The instance of the state machine for a multiparty chat participants model instance.
        /// </summary>
        private readonly StateMachine<MultipartyChatParticipantsModelState> stateMachine;

        /// <summary>
        /// All the participants in the multiparty chat.
        /// This is a mapping of participant user ID to multiparty participant.
        /// </summary>
        private readonly Dictionary<string, MultipartyChatParticipantModel> chatParticipantsById;

        /// <summary>
        /// The collection of user models.
        /// </summary>
        private readonly IUserModelCollection userModelCollection;

        /// <summary>
        /// The connector that manages the connection for user services.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// The action queue used to process participant changed events.
        /// </summary>
        private readonly IActionQueue participantsChangedEventQueue;

        #endregion

        /// <summary>
        /// Initializes a new instance of <see cref="MultipartyChatParticipantsModel"/>.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty conversation for the model.</param>
        /// <param name="connectorMultipartyChatId">The ID of the connector multiparty chat.</param>
        /// <param name="connector">The connector instance.</param>
        /// <param name="userModelCollection">The collection of user models.</param>
        /// <param name="eventActionQueue">The action queue for sequential execution of events raised from this instance.</param>
        public MultipartyChatParticipantsModel(string multipartyChatId, string connectorMultipartyChatId, IConnector connector, IUserModelCollection userModelCollection, IActionQueue eventActionQueue)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNullOrEmpty(connectorMultipartyChatId, "connectorMultipartyChatId");
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(userModelCollection, "userModelCollection");
            AssertionHelper.NotNull(eventActionQueue, "eventActionQueue");

            // Set up immutable state
            this.MultipartyChatId = multipartyChatId;
            this.ConnectorMultipartyChatId = connectorMultipartyChatId;

            this.connector = connector;
            this.userModelCollection = userModelCollection;
            participantsChangedEventQueue = eventActionQueue;

            // IDs are compared ignoring case throughout this model, to match the case-insensitive
            // chat ID checks in the connector event handlers.
            chatParticipantsById = new Dictionary<string, MultipartyChatParticipantModel>(StringComparer.OrdinalIgnoreCase);

            // The machine must start transitioning from the Initial state
            stateMachine = StateMachineFactory.CreateStateMachine();
            // Subscriptions made here are removed only in Dispose.
            stateMachine.StateChanged += OnStateChanged;

            this.connector.MultipartyChatParticipantsChanged += OnMultipartyChatParticipantsChanged;
            this.connector.MultipartyChatParticipantModalitiesChanged += OnMultipartyChatParticipantModalitiesChanged;
        }

        #region Public Events

        /// <summary>
        /// Event raised when the state of the multiparty chat participants changed.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantsStateChangedEventArgs> MultipartyChatParticipantsStateChanged;

        /// <summary>
        /// Event raised when the modalities for a multiparty chat participant change.
        /// </summary>
        public event EventHandler<MultipartyChatParticipantModalitiesChangedEventArgs> MultipartyChatParticipantModalitiesChanged;

        #endregion

        #region IMultipartyChatParticipantsModel Interface Implementation

        /// <summary>
        /// The ID of the multiparty chat containing the chat participants.
        /// </summary>
        public string MultipartyChatId { get; }

        /// <summary>
        /// The ID of the connector multiparty chat containing the chat participants.
        /// </summary>
        public string ConnectorMultipartyChatId { get; }

        /// <summary>
        /// The chat participants by their user ID.
        /// </summary>
        public IReadOnlyDictionary<string, MultipartyChatParticipantModel> ChatParticipantsById => chatParticipantsById;

        /// <summary>
        /// Releases all resources used by the current instance.
        /// </summary>
        public void Dispose()
        {
            // Transition fails when the model is already Disposed, so a second Dispose call
            // returns early and does not unsubscribe twice.
            if (!stateMachine.Transition(MultipartyChatParticipantsModelState.Disposed))
            {
                return;
            }

            // Unsubscribing from the connector stops new events from being enqueued. Events
            // already in the queue still run and are dropped by the state check in
            // ProcessMultipartyChatParticipantsChanged. The modalities handler has no such check.
            stateMachine.StateChanged -= OnStateChanged;
            connector.MultipartyChatParticipantsChanged -= OnMultipartyChatParticipantsChanged;
            connector.MultipartyChatParticipantModalitiesChanged -= OnMultipartyChatParticipantModalitiesChanged;
        }

        /// <summary>
        /// Determine whether a user is in the multiparty chat.
        /// </summary>
        /// <param name="userId">The ID of the user to check.</param>
        /// <returns>True if the user is in the multiparty chat, false otherwise.</returns>
        public bool IsInMultipartyChat(string userId)
        {
            AssertionHelper.NotNull(userId, "userId");

            if (stateMachine.State == MultipartyChatParticipantsModelState.Disposed)
            {
                throw new ObjectDisposedException(nameof(MultipartyChatParticipantsModel), "Cannot determine if a user is in the multiparty chat as this instance has been disposed.");
            }

            return chatParticipantsById.ContainsKey(userId);
        }

        /// <summary>
        /// Sets multiparty chat participants as the initial participants joining.
        /// This is only called immediately after creating the participants model.
        /// </summary>
        /// <param name="participantIds">The IDs of the multiparty chat participants that are the initial participants joining.</param>
        public void SetInitialJoiningParticipants(IEnumerable<string> participantIds)
        {
            AssertionHelper.NotNull(participantIds, "participantIds");
            AssertNotDisabledOrDisposed("invite multiparty chat users");

            // Only allowed before Initialize. The participants added here as Joining are kept, and
            // Initialize then updates them through CreateOrUpdateParticipant or skips them as
            // already present.
            if (stateMachine.State != MultipartyChatParticipantsModelState.Initial)
            {
                throw new InvalidModelStateException("Cannot add initial joining multiparty chat participants as the model has already been initialized.");
            }

            // Convert to list to avoid multiple enumerations of the participant collection
            List<string> participantIdList = participantIds.ToList();

            // Declare the participants changed early
            // The UI needs to know which participants are in the multiparty chat early
            List<string> addedParticipantIdList = TryAddParticipantsAsJoining(participantIdList).ToList();
            if (!addedParticipantIdList.Any())
            {
                Logger.Info("Skipping adding '{0}' initial joining participants to multiparty chat '{1}' as they are already added.", participantIdList.Count, MultipartyChatId);
                return;
            }

            Logger.Info("Added '{0}' of '{1}' initial joining participants to multiparty chat '{2}'.", addedParticipantIdList.Count, participantIdList.Count, MultipartyChatId);

            RaiseParticipantsChangedEvent(addedParticipantIdList);
        }

        /// <summary>
        /// Invites a multiparty chat users to the conversation.
        /// </summary>
        /// <param name="userIds">The IDs of users to invite to the chat.</param>
        public void InviteUsers(IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            AssertNotDisabledOrDisposed("invite multiparty chat users");

            if (stateMachine.State != MultipartyChatParticipantsModelState.Initialized)
            {
                throw new InvalidModelStateException($"Cannot invite multiparty chat users as the model state is '{stateMachine.State}'.");
            }

            // userIds is enumerated three times: this Count, TryAddParticipantsAsJoining, and the
            // log calls in the catch blocks. The sequence must give the same items on each pass.
            int originalUserIdCount = userIds.Count();

            // Declare the participants changed early
            // The UI needs to know which participants are in the multiparty chat early
            // Pass on the existing users
            List<string> addedParticipantIdList = TryAddParticipantsAsJoining(userIds).ToList();
            if (!addedParticipantIdList.Any())
            {
                Logger.Verbose("Abandoning inviting users to multiparty chat '{0}' as all of the provided '{1}' users already exist as participants.", MultipartyChatId, originalUserIdCount);
                return;
            }

            int addedUserCount = addedParticipantIdList.Count;

            Logger.Info("Multiparty chat participants for chat '{0}' with connector ID '{1}' have changed to '{2}' participants as '{3}' of '{4}' request participants were added as joining. The model state is '{5}'.", MultipartyChatId, ConnectorMultipartyChatId, chatParticipantsById.Count, addedUserCount, originalUserIdCount, stateMachine.State);

            RaiseParticipantsChangedEvent(addedParticipantIdList);

            Logger.Verbose("Inviting '{0}' users to multiparty chat '{1}' with connector ID '{2}' as '{3}' of the provided '{4}' users already existed as participants.", addedUserCount, MultipartyChatId, ConnectorMultipartyChatId, originalUserIdCount - addedUserCount, originalUserIdCount);

            try
            {
                // Only the newly added IDs are invited. Users who already exist in any state,
                // including Left, are not invited again.
                IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> invitationTasksByParticipantId = connector.InviteMultipartyChatUsers(ConnectorMultipartyChatId, addedParticipantIdList);

                foreach (KeyValuePair<string, Task<MultipartyChatInvitationResult>> invitationTaskByParticipantId in invitationTasksByParticipantId)
                {
                    Logger.Verbose("Handling pending invitation for user '{0}' in multiparty chat '{1}' by awaiting the result of the invitation.", invitationTaskByParticipantId.Key, MultipartyChatId);
                    HandlePendingInvitation(invitationTaskByParticipantId.Key, invitationTaskByParticipantId.Value);
                }
            }
            catch (ObjectDisposedException disposedException)
            {
                Logger.Verbose("Abandoning inviting users '{0}' to multiparty chat '{1}'. See the inner exception for details.", userIds, MultipartyChatId, disposedException);
            }
            catch (OperationCanceledException cancelledException)
            {
                Logger.Verbose("Abandoning inviting users '{0}' to multiparty chat '{1}'. See the inner exception for details.", userIds, MultipartyChatId, cancelledException);
            }
        }

        /// <summary>
        /// Initializes chat participants.
        /// Transitions this multiparty participants model into the Initialized state.
        /// </summary>
        /// <param name="localUserId">The ID of the local user.</param>
        /// <param name="joinedMultipartyChatParticipants">The participants that are already joined to this chat.</param>
        /// <param name="invitationTasksByParticipantId">The invitation tasks indexed by the participant IDs they apply to.</param>
        public void Initialize(string localUserId, IEnumerable<MultipartyChatParticipant> joinedMultipartyChatParticipants, IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> invitationTasksByParticipantId)
        {
            AssertionHelper.NotNullOrEmpty(localUserId, "localUserId");
            AssertionHelper.NotNull(joinedMultipartyChatParticipants, "joinedMultipartyChatParticipants");
            AssertionHelper.NotNull(invitationTasksByParticipantId, "invitationTasksByParticipantId");
            AssertNotDisabledOrDisposed("initialize multiparty chat participants");

            // The local user is always added as Joined below. A pending invitation for it would
            // later be ignored by the invitation handlers, because they only act on participants
            // in the Joining state.
            if (invitationTasksByParticipantId.ContainsKey(localUserId))
            {
                throw new ArgumentException($"Cannot initialize multiparty chat participants with pending invitation for local user ID '{localUserId}'.", nameof(invitationTasksByParticipantId));
            }

            // Only the Initial state can move to Initialized, so a second call fails here before
            // any participant is touched.
            if (!stateMachine.Transition(MultipartyChatParticipantsModelState.Initialized))
            {
                throw new InvalidModelStateException("Cannot initialize multiparty chat participants as the model has already been initialized.");
            }

            foreach (MultipartyChatParticipant multipartyChatParticipant in joinedMultipartyChatParticipants)
            {
                string participantUserId = multipartyChatParticipant.ParticipantId;
                Logger.Verbose("Setting participant '{0}' as joined in multiparty chat '{1}' with connector ID '{2}'.", participantUserId, MultipartyChatId, ConnectorMultipartyChatId);

                UpdateParticipantUserModel(participantUserId, multipartyChatParticipant.DisplayName);
                CreateOrUpdateParticipant(participantUserId, MultipartyChatParticipantState.Joined);

                TryUpdateParticipantModalities(participantUserId, multipartyChatParticipant.ActiveModalities, multipartyChatParticipant.IsAudioMuted);
            }

            // Explicitly add the local user as joined as it isn't necessarily in the connector participant list
            // This is done because the local user may have called this connector conference and been included in the batch created for it, but not have the participant added at the connector level
            CreateOrUpdateParticipant(localUserId, MultipartyChatParticipantState.Joined);

            // The local user is given the Message modality and an unmuted state, because the
            // connector list may not contain the local user to supply real modalities.
            // TryUpdateParticipantModalities can't fail here, since the entry was created on the
            // line before.
            TryUpdateParticipantModalities(localUserId, SupportedChatModalitiesConnector.Message, false);

            // Invitation targets that already joined in the loop above are skipped, so a user who
            // is both joined and invited stays Joined. That user still gets an invitation handler
            // below, but TrySetJoiningParticipantAsJoined and TryRemoveJoiningParticipant ignore
            // anyone who isn't Joining.
            List<string> addedParticipantIdList = TryAddParticipantsAsJoining(invitationTasksByParticipantId.Keys).ToList();

            Logger.Info(
                "Multiparty chat participants for chat '{0}' with connector ID '{1}' have changed to '{2}' participants as " +
                "'{3}' participants and the local user '{4}' were initialized as joined and '{5}' initialized as joining. The model state is '{6}'.",
                MultipartyChatId,
                ConnectorMultipartyChatId,
                chatParticipantsById.Count,
                joinedMultipartyChatParticipants.Count(),
                localUserId,
                addedParticipantIdList.Count,
                stateMachine.State);

            // joinedMultipartyChatParticipants is enumerated three times in this method: the loop,
            // the Count in the log and this Select. A lazy sequence must give the same items each
            // time.
            List<string> initializedJoinedParticipantIdList = joinedMultipartyChatParticipants.Select(multipartyChatParticipant => multipartyChatParticipant.ParticipantId).ToList();
            // The event lists the joined IDs from the connector plus the newly joining IDs, with
            // the local user appended next. An ID can appear twice if the connector also reported
            // the local user as joined.
            List<string> participantIds = initializedJoinedParticipantIdList.Concat(addedParticipantIdList).ToList();

            // Always notify the local user as joined since this model is primarily for screen sharing approval and it needs to transition to the connected state right away
            participantIds.Add(localUserId);

            RaiseParticipantsChangedEvent(participantIds);

            // Wait for each participant to either accept or reject the invitation
            // Note this will notify of participant changes as each invite is either accepted or declined
            foreach (KeyValuePair<string, Task<MultipartyChatInvitationResult>> invitationTaskByParticipantId in invitationTasksByParticipantId)
            {
                // HandlePendingInvitation is async void and returns at its first await, so this
                // loop does not block. Each result is applied later, when its task completes.
                HandlePendingInvitation(invitationTaskByParticipantId.Key, invitationTaskByParticipantId.Value);
            }

            // The event queue is started only after the initial participants, the local user and
            // the pending invitations are all in place. Connector participant and modality events
            // that arrive earlier are enqueued and held, so they are applied on top of the
            // initialized list rather than being overwritten by it.
            participantsChangedEventQueue.Start();
        }

        /// <summary>
        /// Tries to disable the participants model as the conversation is being closed.
        /// </summary>
        public void TryDisableForClosing()
        {
            // Transition fails when the model is already Disabled or Disposed. Repeated calls, or
            // a call after Dispose, do nothing and write no log.
            if (!stateMachine.Transition(MultipartyChatParticipantsModelState.Disabled))
            {
                return;
            }

            Logger.Info("Disabled multiparty chat participants model in multiparty '{0}' as the conversation has been marked for closing.", MultipartyChatId);
        }

        /// <summary>
        /// Removes multiparty chat participants.
        /// </summary>
        /// <param name="participantIds">The IDs of participants to remove.</param>
        public void RemoveParticipants(IEnumerable<string> participantIds)
        {
            AssertionHelper.NotNull(participantIds, "participantIds");

            // No log is written for an empty input. IDs that aren't present are ignored by
            // Dictionary.Remove, and no event is raised for the interface.
            if (!participantIds.Any())
            {
                return;
            }

            foreach (string removedParticipantId in participantIds)
            {
                chatParticipantsById.Remove(removedParticipantId);
            }

            // The count logged is the number of requested IDs, not the number actually removed.
            // Calling Count() enumerates participantIds one more time.
            Logger.Info(
                "Multiparty chat participants for chat '{0}' with connector ID '{1}' have changed to '{2}' participants as '{3}' participants have been removed.",
                MultipartyChatId,
                ConnectorMultipartyChatId,
                chatParticipantsById.Count,
                participantIds.Count());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only the Message and Audio flags are copied. Any other connector flag is dropped, and an
        /// input with neither flag gives None.
        /// </summary>
        private static SupportedChatModalitiesFrontEnd ConvertSupportedChatModalities(SupportedChatModalitiesConnector connectorSupportedChatModalities)
        {
            SupportedChatModalitiesFrontEnd supportedChatModalities = SupportedChatModalitiesFrontEnd.None;

            if (connectorSupportedChatModalities.HasFlag(SupportedChatModalitiesConnector.Message))
            {
                supportedChatModalities |= SupportedChatModalitiesFrontEnd.Message;
            }

            if (connectorSupportedChatModalities.HasFlag(SupportedChatModalitiesConnector.Audio))
            {
                supportedChatModalities |= SupportedChatModalitiesFrontEnd.Audio;
            }

            return supportedChatModalities;
        }

        /// <summary>
        /// Attempts to set a joining participant as joined in the multiparty chat.
        /// If the participant does not exist or their state is not Joining, then this is a no-op.
        /// </summary>
        /// <param name="participantId">The ID of the participant to set as Joined.</param>
        private void TrySetJoiningParticipantAsJoined(string participantId)
        {
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            // IsInMultipartyChat throws ObjectDisposedException once the model is disposed.
            // Callers are expected to check the state first, as HandlePendingInvitation does.
            if (!IsInMultipartyChat(participantId))
            {
                Logger.Verbose("Abandoning setting joining participant '{0}' from multiparty chat '{1}' with connector ID '{2}' as joined as the participant does not exist.", participantId, MultipartyChatId, ConnectorMultipartyChatId);
                return;
            }

            // Only Joining participants are promoted. If the connector's joined event already
            // marked the user as Joined, or the user has left, a late accepted result changes
            // nothing and raises no event.
            MultipartyChatParticipantState existingParticipantState = chatParticipantsById[participantId].State;
            if (existingParticipantState != MultipartyChatParticipantState.Joining)
            {
                Logger.Verbose("Abandoning setting joining participant '{0}' from multiparty chat '{1}' with connector ID '{2}' as joined as the participant exists in state '{3}'.", participantId, MultipartyChatId, ConnectorMultipartyChatId, existingParticipantState);
                return;
            }

            Logger.Verbose("Setting joining participant '{0}' from multiparty chat '{1}' with connector ID '{2}' as joined as the participant exists in the joining state.", participantId, MultipartyChatId, ConnectorMultipartyChatId);
            CreateOrUpdateParticipant(participantId, MultipartyChatParticipantState.Joined, MultipartyChatParticipantStateChangeReason.InvitationAccepted);

            Logger.Info("Multiparty chat participants for chat '{0}' with connector ID '{1}' have changed to '{2}' participants as participant '{3}' was set as joined. The model state is '{4}'.", MultipartyChatId, ConnectorMultipartyChatId, chatParticipantsById.Count, participantId, stateMachine.State);

            RaiseParticipantsChangedEvent(participantId.ToEnumerable());
        }

        /// <summary>
        /// Attempts to remove a joining participant from the multiparty chat.
        /// If the participant does not exist or their state is not Joining, then this is a no-op.
        /// </summary>
        /// <param name="participantId">The ID of the participant to remove.</param>
        /// <param name="participantInvitationResultStatus">The reason that user is no longer in the multiparty chat.</param>
        private void TryRemoveJoiningParticipant(string participantId, MultipartyChatInvitationResultStatus participantInvitationResultStatus)
        {
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            if (!IsInMultipartyChat(participantId))
            {
                Logger.Verbose("Abandoning removing joining participant '{0}' from multiparty chat '{1}' with connector ID '{2}' as the participant does not exist.", participantId, MultipartyChatId, ConnectorMultipartyChatId);
                return;
            }

            MultipartyChatParticipantState participantState = chatParticipantsById[participantId].State;
            if (participantState != MultipartyChatParticipantState.Joining)
            {
                Logger.Verbose("Abandoning removing joining participant '{0}' from multiparty chat '{1}' with connector ID '{2}' as the participant exists in state '{3}'.", participantId, MultipartyChatId, ConnectorMultipartyChatId, participantState);
                return;
            }

            // Declined, UserNotFound, Timeout and Disconnected each map to their own reason. Every
            // other status, including Canceled and Accepted, maps to InvitationFailed.
            MultipartyChatParticipantStateChangeReason reason;
            switch (participantInvitationResultStatus)
            {
                case MultipartyChatInvitationResultStatus.Declined: reason = MultipartyChatParticipantStateChangeReason.InvitationDeclined; break;
                case MultipartyChatInvitationResultStatus.UserNotFound: reason = MultipartyChatParticipantStateChangeReason.UserNotFound; break;
                case MultipartyChatInvitationResultStatus.TimedOut: reason = MultipartyChatParticipantStateChangeReason.TimedOut; break;
                case MultipartyChatInvitationResultStatus.Disconnected: reason = MultipartyChatParticipantStateChangeReason.Disconnected; break;
                default: reason = MultipartyChatParticipantStateChangeReason.InvitationFailed; break;
            }

            Logger.Verbose("Marking joining participant '{0}' as left in multiparty chat '{1}' with connector ID '{2}' and setting state change reason '{3}' on participant model.", participantId, MultipartyChatId, ConnectorMultipartyChatId, participantInvitationResultStatus);
            // The participant is marked Left instead of being removed, so the interface can still
            // show the reason. The entry stays in the dictionary until RemoveParticipants is
            // called.
            CreateOrUpdateParticipant(participantId, MultipartyChatParticipantState.Left, reason);

            RaiseParticipantsChangedEvent(participantId.ToEnumerable());
        }

        /// <summary>
        /// Attempts to add multiparty chat participants as joining participants to this multiparty chat.
        /// </summary>
        /// <param name="participantIds">The IDs of participant to add as joining to the multiparty chat.</param>
        /// <returns>The collection of participant user IDs that were actually added as joining.</returns>
        private IEnumerable<string> TryAddParticipantsAsJoining(IEnumerable<string> participantIds)
        {
            AssertionHelper.NotNull(participantIds, "participantIds");

            // Returns a concrete list, so the result is already built when this method returns,
            // not evaluated lazily. Each caller calls ToList on it again.
            List<string> addedParticipants = new List<string>();
            // Add all users as joining to the multiparty chat
            foreach (string participantUserId in participantIds)
            {
                // The dictionary ignores case, so an ID that differs only in letter case from an
                // existing participant counts as already present. Existing participants keep their
                // state, whether Joined, Joining or Left.
                if (chatParticipantsById.ContainsKey(participantUserId))
                {
                    Logger.Verbose("Skipping addition of joining participant '{0}' in multiparty chat '{1}' as it already exists in state '{2}'.", participantUserId, MultipartyChatId, chatParticipantsById[participantUserId].State);
                    continue;
                }

                AddParticipantUserModelIfNotExists(participantUserId);

                Logger.Verbose("Performing addition of joining participant '{0}' in multiparty chat '{1}' as it does not already exist.", participantUserId, MultipartyChatId);
                CreateOrUpdateParticipant(participantUserId, MultipartyChatParticipantState.Joining);

                addedParticipants.Add(participantUserId);
            }

            // If the participants model was initialized after multiparty chat participants were already initialized
            // then this could be a no-op that does not require an updated event
            if (!addedParticipants.Any())
            {
                // participantIds is enumerated again here. A one-shot sequence would give a wrong
                // count in this log message but would not change the result.
                Logger.Verbose("Skipping declaring participants changed for added participants in multiparty chat '{0}' as none of the '{1}' requested participants were added as joining.", MultipartyChatId, participantIds.Count());
                return addedParticipants;
            }

            return addedParticipants;
        }

        private void AddParticipantUserModelIfNotExists(string participantId)
        {
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            // The user model is created only once and is never removed from the collection here,
            // even when the participant leaves.
            if (userModelCollection.UserExists(participantId))
            {
                Logger.Verbose("Skipping adding user model for multiparty chat participant with ID '{0}' a user model already exists.", participantId);
                return;
            }

            Logger.Verbose("Adding user model for multiparty chat participant with ID '{0}' as a user model does not already exist.", participantId);
            userModelCollection.AddUser(participantId);
        }

        private void UpdateParticipantUserModel(string participantId, string participantDisplayName)
        {
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            AddParticipantUserModelIfNotExists(participantId);
            // A null display name leaves the user model unchanged. A display name that is already
            // set is never overwritten, so the first name received is kept.
            if (participantDisplayName == null)
            {
                Logger.Verbose("Skipping populating display name for multiparty chat participant with ID '{0}' as the display name is not known.", participantId);
                return;
            }

            IUserModel userModel = userModelCollection.GetModel(participantId);

            if (userModel.DisplayName != null)
            {
                Logger.Verbose(
                    "Skipping populating display name for multiparty chat participant with ID '{0}' with '{1}' as the display name is already known as '{2}'.",
                    participantId,
                    participantDisplayName,
                    userModel.DisplayName);
                return;
            }

            Logger.Verbose(
                "Populating display name for multiparty chat participant with ID '{0}' with '{1}' as the display name is not currently known.",
                participantId,
                participantDisplayName,
                userModel.DisplayName);

            userModel.UpdateDisplayName(participantDisplayName);
        }

        /// <summary>
        /// Handles a pending invitation by awaiting and processing the result of the invitation.
        /// The user will either be marked as left or joined based on the result of the invitation.
        /// Note that this method suppresses the expected exceptions, but logs them, so it is safe to ignore this method.
        /// Note that this method will stop processing the pending invitation when the model becomes disabled or disposed.
        /// </summary>
        /// <param name="userId">The ID of the user the pending invitation is for.</param>
        /// <param name="pendingInvitationTask">The pending invitation task.</param>
        private async void HandlePendingInvitation(string userId, Task<MultipartyChatInvitationResult> pendingInvitationTask)
        {
            AssertionHelper.NotNullOrEmpty(userId, "userId");
            AssertionHelper.NotNull(pendingInvitationTask, "pendingInvitationTask");

            try
            {
                MultipartyChatInvitationResult result = await pendingInvitationTask;

                // The model may have been disabled or disposed while the invitation was pending.
                // The state is checked after the await so that a late result doesn't change
                // participants or raise events on a closed model.
                if (stateMachine.State == MultipartyChatParticipantsModelState.Disabled
                    || stateMachine.State == MultipartyChatParticipantsModelState.Disposed)
                {
                    Logger.Verbose("Ignoring handling completion of pending invitation for user '{0}' in multiparty chat '{1}' as the chat has been disabled disposed.", userId, MultipartyChatId);
                    return;
                }

                if (result.Status == MultipartyChatInvitationResultStatus.Accepted)
                {
                    Logger.Verbose("Handling completion of accepted pending invitation for user '{0}' in multiparty chat '{1}' by marking the participant as joined.", userId, MultipartyChatId);
                    TrySetJoiningParticipantAsJoined(userId);
                    return;
                }

                Logger.Verbose("Handling completion of rejected pending invitation for user '{0}' in multiparty chat '{1}' by marking the participant as left.", userId, MultipartyChatId);
                TryRemoveJoiningParticipant(userId, result.Status);

                return;
            }
            // This means the user was not able to be invited by the connector
            // It would happen if the connector was not actually able to create and register the pending invitation
            // For example, if a connector is not connected to an underlying endpoint
            catch (OperationCanceledException cancelledException)
            {
                Logger.Verbose("Handling cancellation of invitation to user '{0}' in multiparty chat '{1}' by marking the participant as left. See the exception for details.", cancelledException, userId, MultipartyChatId);
            }
            catch (TimeoutException timeoutException)
            {
                Logger.Error("Failed send invitation to user '{0}' in multiparty chat '{1}' as the operation timed out. See the exception for details. The participant will be marked as left.", timeoutException, userId, MultipartyChatId);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                Logger.Verbose("Failed to send invitation to user '{0}' in multiparty chat '{1}'. See the exception for details. The participant will be marked as left.", invalidOperationException, userId, MultipartyChatId);
            }

            // The state is checked again because the faulted await can also complete after the
            // model was disabled or disposed.
            if (stateMachine.State == MultipartyChatParticipantsModelState.Disabled
                    || stateMachine.State == MultipartyChatParticipantsModelState.Disposed)
            {
                Logger.Verbose("Ignoring handling completion of pending invitation for user '{0}' in multiparty chat '{1}' as the chat has been disabled disposed.", userId, MultipartyChatId);
                return;
            }

            TryRemoveJoiningParticipant(userId, MultipartyChatInvitationResultStatus.Failed);
        }

        private void OnMultipartyChatParticipantsChanged(object sender, MultipartyChatParticipantsChangedEventArgs multipartyChatParticipantsChangedEventArgs)
        {
            // The connector raises these events for every chat, so events for other chats are
            // dropped here. The IDs are compared ignoring case.
            if (!multipartyChatParticipantsChangedEventArgs.MultipartyChatId.Equals(ConnectorMultipartyChatId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // We need to handle our own events - the unified connector layer will inform us of our own participant state change
            // We need to run these events sequentially to ensure that we handle newly enqueued events appropriately

            participantsChangedEventQueue.Enqueue(this.ProcessMultipartyChatParticipantsChanged, multipartyChatParticipantsChangedEventArgs);
        }

        private void OnMultipartyChatParticipantModalitiesChanged(object sender, ConnectorMultipartyChatParticipantModalitiesChangedEventArgs multipartyChatParticipantModalitiesChangedEventArgs)
        {
            if (!ConnectorMultipartyChatId.Equals(multipartyChatParticipantModalitiesChangedEventArgs.MultipartyChatId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            participantsChangedEventQueue.Enqueue<ConnectorMultipartyChatParticipantModalitiesChangedEventArgs>(this.ProcessMultipartyChatParticipantModalitiesChanged, multipartyChatParticipantModalitiesChangedEventArgs);
        }

        private void ProcessMultipartyChatParticipantModalitiesChanged(ConnectorMultipartyChatParticipantModalitiesChangedEventArgs multipartyChatParticipantModalitiesChangedEventArgs)
        {
            AssertionHelper.NotNull(multipartyChatParticipantModalitiesChangedEventArgs, "multipartyChatParticipantModalitiesChangedEventArgs");

            string participantUserId = multipartyChatParticipantModalitiesChangedEventArgs.ParticipantId;

            // Returns false when the participant isn't in the dictionary. In that case no modality
            // event is raised, and the modalities are set later when the participant is added.
            if (!TryUpdateParticipantModalities(participantUserId, multipartyChatParticipantModalitiesChangedEventArgs.ActiveModalities, multipartyChatParticipantModalitiesChangedEventArgs.IsAudioMuted))
            {
                // If the participant is left then we'll see this get used as part of the OnMultipartyChatParticipantsChanged event
                return;
            }

            // Unlike participant changes, this path doesn't check the Disabled or Disposed state,
            // so it can still update modalities and raise this event after disable.
            EventUtilities.SafeRaise(this, ref MultipartyChatParticipantModalitiesChanged, new MultipartyChatParticipantModalitiesChangedEventArgs(participantUserId));
        }

        private void ProcessMultipartyChatParticipantsChanged(MultipartyChatParticipantsChangedEventArgs multipartyChatParticipantsChangedEventArgs)
        {
            AssertionHelper.NotNull(multipartyChatParticipantsChangedEventArgs, "multipartyChatParticipantsChangedEventArgs");

            List<MultipartyChatParticipantStateChange> changedParticipants = multipartyChatParticipantsChangedEventArgs.ParticipantChanges.ToList();
            int notifiedParticipantChanges = changedParticipants.Count;

            // Events already queued before disable or dispose are dropped without changing any
            // participant.
            if (stateMachine.State == MultipartyChatParticipantsModelState.Disabled
                || stateMachine.State == MultipartyChatParticipantsModelState.Disposed)
            {
                Logger.Verbose(
                    "Ignoring handling participant changes in multiparty chat '{0}' with connector ID '{1}' and '{2}' participant changes against current '{3}' current participants as the participants model is disabled or disposed.",
                    MultipartyChatId,
                    ConnectorMultipartyChatId,
                    notifiedParticipantChanges,
                    chatParticipantsById.Count);
                return;
            }

            Logger.Verbose(
                "Handling participant change in multiparty chat '{0}' with connector ID '{1}' by processing '{2}' participant changes against current '{3}' current participants.",
                MultipartyChatId,
                ConnectorMultipartyChatId,
                notifiedParticipantChanges,
                chatParticipantsById.Count);

            List<string> updatedParticipantIds = new List<string>();

            foreach (MultipartyChatParticipantStateChange participantChange in changedParticipants)
            {
                string participantUserId = participantChange.ParticipantId;

                // Note that these participantChanged events are raised for our own user events
                if (participantChange.NewState == ConnectorMultipartyChatParticipantState.Left)
                {
                    Logger.Verbose(
                        "Handling participant left notification for participant '{0}' in multiparty chat '{1}' with connector ID '{2}' by attempting to remove participant.",
                        participantUserId, MultipartyChatId, ConnectorMultipartyChatId);

                    // The SDK sends user left events even if the user was never a participant
                    bool userWasExistingParticipant = chatParticipantsById.ContainsKey(participantUserId);
                    if (!userWasExistingParticipant)
                    {
                        Logger.Verbose(
                            "Ignoring participant left notification for participant '{0}' in multiparty chat '{1}' with connector ID '{2}' as the participant does not exist. There are currently '{3}' updated participants from '{4}' total notified changes.",
                            participantUserId,
                            MultipartyChatId,
                            ConnectorMultipartyChatId,
                            updatedParticipantIds.Count,
                            notifiedParticipantChanges);
                        continue;
                    }

                    Logger.Verbose(
                        "Marking updated participant '{0}' in multiparty chat '{1}' with connector ID '{2}' as the participant did exist. There are currently '{3}' updated participants from '{4}' total notified changes.",
                        participantUserId,
                        MultipartyChatId,
                        ConnectorMultipartyChatId,
                        updatedParticipantIds.Count + 1,
                        notifiedParticipantChanges);

                    // The existing entry is kept and marked Left, and its state change reason is
                    // cleared to null.
                    CreateOrUpdateParticipant(participantUserId, MultipartyChatParticipantState.Left);
                    updatedParticipantIds.Add(participantUserId);
                    continue;
                }

                // The SDK sends participant joined events for existing users, and also our own user
                Logger.Verbose(
                        "Handling participant join notification for participant '{0}' in multiparty chat '{1}' with connector ID '{2}' by attempting to add participant.",
                        participantUserId, MultipartyChatId, ConnectorMultipartyChatId);

                // The user model and display name are updated before the Joined check, so a
                // repeated join notice can still fill in a missing display name.
                UpdateParticipantUserModel(participantUserId, participantChange.ParticipantDisplayName);
                // A Joining or Left participant is moved to Joined with no reason. An existing
                // Joined participant is skipped and is not included in the event.
                if (chatParticipantsById.ContainsKey(participantUserId))
                {
                    MultipartyChatParticipantState existingParticipantState = chatParticipantsById[participantUserId].State;
                    if (existingParticipantState == MultipartyChatParticipantState.Joined)
                    {
                        Logger.Verbose(
                            "Ignoring participant join notification for participant '{0}' in multiparty chat '{1}' with connector ID '{2}' as the participant already exists as joined. There are currently '{3}' updated participants from '{4}' total notified changes.",
                            participantUserId,
                            MultipartyChatId,
                            ConnectorMultipartyChatId,
                            updatedParticipantIds.Count,
                            notifiedParticipantChanges);
                        continue;
                    }


                    Logger.Verbose(
                        "Updating existing participant state for participant '{0}' in multiparty chat '{1}' with connector ID '{2}' from '{3}' to '{4}' and marking participant as updated. There are currently '{5}' updated participants from '{6}' total notified changes.",
                        participantUserId,
                        MultipartyChatId,
                        ConnectorMultipartyChatId,
                        existingParticipantState,
                        MultipartyChatParticipantState.Joined,
                        updatedParticipantIds.Count + 1,
                        notifiedParticipantChanges);
                }
                else
                {
                    Logger.Verbose(
                        "Adding joined participant '{0}' to multiparty chat '{1}' with connector ID '{2}' and marking participant as updated. There are currently '{3}' updated participants from '{4}' total notified changes.",
                        participantUserId,
                        MultipartyChatId,
                        ConnectorMultipartyChatId,
                        updatedParticipantIds.Count + 1,
                        notifiedParticipantChanges);
                }

                CreateOrUpdateParticipant(participantUserId, MultipartyChatParticipantState.Joined);
                updatedParticipantIds.Add(participantUserId);
            }

            if (!updatedParticipantIds.Any())
            {
                Logger.Verbose(
                    "Skipping notifying of updated participants in multiparty chat '{0}' as none of the '{1}' total notified participant changes generated updates to the existing '{2}' participants.",
                    MultipartyChatId,
                    notifiedParticipantChanges,
                    chatParticipantsById.Count);
                return;
            }

            Logger.Info(
                "Multiparty chat participants for chat '{0}' with connector ID '{1}' have changed to '{2}' participants, as '{3}' updates were applied from '{4}' notified changes. The model state is '{5}'.",
                MultipartyChatId,
                ConnectorMultipartyChatId,
                chatParticipantsById.Count,
                updatedParticipantIds.Count,
                notifiedParticipantChanges,
                stateMachine.State);

            // One event covers every participant changed by this batch. No event is raised when
            // the batch changed nothing.
            RaiseParticipantsChangedEvent(updatedParticipantIds);
        }

        /// <summary>
        /// Raises the multiparty participants state changed event.
        /// </summary>
        /// <param name="participantIds">The IDs of participants that changed.</param>
        private void RaiseParticipantsChangedEvent(IEnumerable<string> participantIds)
        {
            EventUtilities.SafeRaise(this, ref MultipartyChatParticipantsStateChanged, new MultipartyChatParticipantsStateChangedEventArgs(participantIds));
        }

        /// <summary>
        /// Sets the multiparty chat participant in this instance, or if they don't exist, adds them.
        /// </summary>
        /// <param name="participantId">The ID of the participant.</param>
        /// <param name="state">The participant state for the user.</param>
        /// <param name="stateChangeReason">Optional The reason the participant state changed (for joined/left only).</param>
        private void CreateOrUpdateParticipant(string participantId, MultipartyChatParticipantState state, MultipartyChatParticipantStateChangeReason? stateChangeReason = null)
        {
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            // An update replaces the reason as well, so calling this without a reason clears any
            // earlier reason. Modalities and mute state stay as they were.
            if (chatParticipantsById.ContainsKey(participantId))
            {
                chatParticipantsById[participantId].State = state;
                chatParticipantsById[participantId].LastStateChangeReason = stateChangeReason;

                return;
            }

            // A new participant starts with no modalities and unmuted until a modality update
            // arrives.
            chatParticipantsById[participantId] = new MultipartyChatParticipantModel(
                state: state,
                lastStateChangeReason: stateChangeReason,
                activeModalities: SupportedChatModalitiesFrontEnd.None,
                isAudioMuted: false);
        }

        private bool TryUpdateParticipantModalities(string participantId, SupportedChatModalitiesConnector activeModalities, bool? isAudioMuted)
        {
            AssertionHelper.NotNullOrEmpty(participantId, "participantId");

            if (!chatParticipantsById.TryGetValue(participantId, out MultipartyChatParticipantModel participantModel))
            {
                return false;
            }

            // The modalities are always replaced. Mute state is only changed when a value is
            // given, so a null value keeps the previous setting.
            participantModel.ActiveModalities = ConvertSupportedChatModalities(activeModalities);
            if (isAudioMuted.HasValue)
            {
                participantModel.IsAudioMuted = isAudioMuted.Value;
            }

            return true;
        }

        /// <summary>
        /// Logs the state change at the Info level.
        /// </summary>
        private void OnStateChanged(object sender, StateChangedEventArgs<MultipartyChatParticipantsModelState> stateChangedEventArgs)
        {
            Logger.Info("Multiparty chat participants model state for chat '{0}' with connector ID '{1}' has changed from '{2}' to '{3}'. There are '{4}' participants.", MultipartyChatId, ConnectorMultipartyChatId, stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState, chatParticipantsById.Count);
        }

        /// <summary>
        /// Throws a new <see cref="InvalidOperationException"/> or <see cref="ObjectDisposedException"/> if the state is disabled or disposed respectively.
        /// </summary>
        /// <param name="operationDescription">The description of the failed operation, which will be included in the exception</param>
        private void AssertNotDisabledOrDisposed(string operationDescription)
        {
            AssertionHelper.NotNull(operationDescription, "operationDescription");
            // Disabled throws InvalidOperationException while Disposed throws
            // ObjectDisposedException, so callers can tell closing apart from disposal.
            if (stateMachine.State == MultipartyChatParticipantsModelState.Disabled)
            {
                throw new InvalidOperationException($"Cannot {operationDescription} as this instance has been disabled while the multiparty it belongs to is being closed.");
            }

            if (stateMachine.State == MultipartyChatParticipantsModelState.Disposed)
            {
                throw new ObjectDisposedException(nameof(MultipartyChatParticipantsModel), $"Cannot {operationDescription} as this instance has been disposed.");
            }
        }

        #endregion
    }
}
