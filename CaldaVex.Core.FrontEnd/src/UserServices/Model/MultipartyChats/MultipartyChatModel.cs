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
using CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using SupportedChatModalities = CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities;
using MultipartyChatParticipantState = CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants.MultipartyChatParticipantState;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats
{
	/// <summary>
	/// Defines a model for multiparty chat.
	/// </summary>
	internal sealed class MultipartyChatModel : IMultipartyChatModel, IDisposable
	{
		/// <summary>
		/// Defines a factory that creates state machines representing the state
		/// of a multiparty chat.
		/// </summary>
		/// <remarks>
		/// <para>
		/// When <see cref="MultipartyChatModelState.Joined"/> is
		/// reached, the end-user can raise data events; when changing
		/// to the <see cref="MultipartyChatModelState.Joined"/> state, the instance of
		/// <see cref="MultipartyChatModel"/> needs to be populated before raising
		/// post the <see cref="IMultipartyChatModel.MultipartyChatStateChanged"/> event
		/// (occurs after a successful transition).
		/// </para>
		/// <para>
		/// It is difficult to recover from failure to join, therefore the
		/// <see cref="MultipartyChatModelState.Ended"/> state is used to indicate
		/// that we have finished trying to join the multiparty chat and something
		/// went wrong.
		/// </para>
		/// <para>
		/// Similarly if an existing multiparty chat is joined and then the multiparty
		/// chat subsequently ends, <see cref="MultipartyChatModelState.Ended"/> is used.
		/// </para>
		/// </remarks>
		private static readonly StateMachineFactory<MultipartyChatModelState> StateMachineFactory;

		/// <summary>
		/// Either the connector supporting the UC server underlying this one, or
		/// that underlying the connector underlying this one.
		/// </summary>
		private readonly IConnector connector;

		/// <summary>
		/// The state machine representing the dynamic state of this instance.
		/// </summary>
		private readonly StateMachine<MultipartyChatModelState> stateMachine;

		/// <summary>
		/// The model containing state about the individual participants in the multiparty chat.
		/// </summary>
		private readonly IMultipartyChatParticipantsModel multipartyChatParticipantsModel;

		/// <summary>
		/// Information about the underlying local private session.
		/// </summary>
		private readonly ISessionStateModel sessionStateModel;

		/// <summary>
		/// The queue used to serialize the processing of active modalities changes.
		/// </summary>
		private readonly IActionQueue activeModalitiesChangedActionQueue;
    
        /// <summary>
        /// Initializes the factory that creates the state machines of multiparty chats.
        /// </summary>
		static MultipartyChatModel()
		{
			// Every instance starts in Idle. A transition not declared below is rejected:
			// Transition returns false and no StateChanged event is raised. Disposed can be
			// reached from every state, and Ended only leads to Disposed, so a chat that has ended
			// can never be joined again.
			StateMachineFactory = new StateMachineFactory<MultipartyChatModelState>(MultipartyChatModelState.Idle);
			StateMachineFactory.When(MultipartyChatModelState.Idle)
				.CanTransition(MultipartyChatModelState.Incoming)
				.CanTransition(MultipartyChatModelState.Creating)
				.CanTransition(MultipartyChatModelState.Joining)
				.CanTransition(MultipartyChatModelState.Disposed);

			StateMachineFactory.When(MultipartyChatModelState.Creating)
				.CanTransition(MultipartyChatModelState.Joined)
				.CanTransition(MultipartyChatModelState.Ended)
				.CanTransition(MultipartyChatModelState.Disposed);

			StateMachineFactory.When(MultipartyChatModelState.Incoming)
				.CanTransition(MultipartyChatModelState.Joining)
				.CanTransition(MultipartyChatModelState.InLobby)
				.CanTransition(MultipartyChatModelState.Joined)
				.CanTransition(MultipartyChatModelState.Ended)
				.CanTransition(MultipartyChatModelState.Disposed);

			StateMachineFactory.When(MultipartyChatModelState.Joining)
				.CanTransition(MultipartyChatModelState.Joined)
				.CanTransition(MultipartyChatModelState.InLobby)
				.CanTransition(MultipartyChatModelState.Ended)
				.CanTransition(MultipartyChatModelState.Disposed);

			StateMachineFactory.When(MultipartyChatModelState.InLobby)
					.CanTransition(MultipartyChatModelState.Joined)
					.CanTransition(MultipartyChatModelState.Ended)
					.CanTransition(MultipartyChatModelState.Disposed);

			StateMachineFactory.When(MultipartyChatModelState.Joined)
				.CanTransition(MultipartyChatModelState.Ended)
				.CanTransition(MultipartyChatModelState.Disposed);

			StateMachineFactory.When(MultipartyChatModelState.Ended)
				.CanTransition(MultipartyChatModelState.Disposed);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipartyChatModel"/> class.
		/// </summary>
		/// <param name="id">
		/// The unique identifier for this instance.
		/// </param>
		/// <param name="connectorMultipartyChatId">
		/// The multiparty chat Id that refers to a multiparty chat in the
		/// underlying connector.
		/// </param>
		/// <param name="subject">
		/// The subject of this multiparty conversation.
		/// </param>
		/// <param name="connector">
		/// The existing <see cref="IConnector"/> that this instance
		/// should use when observing multiparty chat.
		/// </param>
		/// <param name="multipartyChatParticipantsModel">
		/// The <see cref="IMultipartyChatParticipantsModel"/> that contains state
		/// about the individual participants in the multiparty chat.
		/// </param>
		/// <param name="sessionStateModel">
		/// Information about the underlying local private session.
		/// </param>
		/// <param name="activeModalities">
		/// The activeModalities for this chat.
		/// </param>
		/// <param name="modalitiesChangedActionQueue">
		/// The queue used to serialize the processing of active modalities changes.
		/// </param>
		/// <exception cref="ArgumentException">
		/// Thrown when <paramref name="id"/> is <c>null</c>,
		/// <paramref name="id"/> is <see cref="string.Empty"/>,
		/// <paramref name="connectorMultipartyChatId"/> is <c>null</c> or
		/// <paramref name="connectorMultipartyChatId"/> is <see cref="string.Empty"/>.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// Thrown when <paramref name="connector"/> is <c>null</c>
		/// or <paramref name="multipartyChatParticipantsModel"/> is <c>null</c>.
		/// </exception>
		public MultipartyChatModel(
			string id, 
			string connectorMultipartyChatId, 
			string subject,
			IConnector connector, 
			IMultipartyChatParticipantsModel multipartyChatParticipantsModel,
			ISessionStateModel sessionStateModel,
			SupportedChatModalities activeModalities,
			IActionQueue modalitiesChangedActionQueue)
		{
			AssertionHelper.NotNullOrEmpty(id, "id");
			AssertionHelper.NotNullOrEmpty(connectorMultipartyChatId, "connectorMultipartyChatId");
			AssertionHelper.NotNull(connector, "connector");
			AssertionHelper.NotNull(multipartyChatParticipantsModel, "multipartyChatParticipantsModel");
			AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
			AssertionHelper.NotNull(modalitiesChangedActionQueue, "modalitiesChangedActionQueue");

			Id = id;
			ConnectorMultipartyChatId = connectorMultipartyChatId;
			Subject = subject;
			ActiveModalities = activeModalities;

			this.connector = connector;
			this.activeModalitiesChangedActionQueue = modalitiesChangedActionQueue;

			stateMachine = StateMachineFactory.CreateStateMachine();
			stateMachine.StateChanged += OnStateChanged;

			this.connector.MultipartyChatEnded += OnMultipartyChatEnded;
			this.connector.MultipartyChatJoined += OnMultipartyChatJoined;
			this.connector.MultipartyChatLobbyEntered += OnMultipartyChatLobbyEntered;
			this.connector.MultipartyChatActiveModalitiesChanged += OnMultipartyChatActiveModalitesChanged;

			this.multipartyChatParticipantsModel = multipartyChatParticipantsModel;
			this.multipartyChatParticipantsModel.MultipartyChatParticipantsStateChanged += OnMultipartyChatParticipantsChanged;
			this.sessionStateModel = sessionStateModel;
		}

		
		/// <summary>
		/// Every time the Multiparty Chat (and hence this instance) changes state, then this
		/// event is raised.
		/// </summary>
		public event EventHandler<StateChangedEventArgs<MultipartyChatModelState>> MultipartyChatStateChanged;

		/// <summary>
		/// Every time the number of multiparty chat (and hence this instance) changes state, then this
		/// event is raised.
		/// </summary>
		public event EventHandler<StateChangedEventArgs<int>> MultipartyChatParticipantCountChanged;

		/// <summary>
		/// An event raised when the active modalities of the multiparty chat
		///	model has changed.
		/// </summary>
		public event EventHandler<MultipartyChatActiveModalitiesChangedEventArgs> MultipartyChatActiveModalitiesChanged;

		/// <summary>
		/// Gets the unique identifier for this cache entry.
		/// </summary>
		public string Id { get; }

		/// <summary>
		/// Gets the subject for this multiparty chat.
		/// </summary>
		public string Subject { get; }

		/// <summary>
		/// Gets the participant count of this multiparty chat. 
		/// </summary>
		public int ParticipantCount { get; private set; }

		/// <summary>
		/// Gets the ID of the one-to-one conversation that created this chat as an escalation.
		/// </summary>
		public string OriginatorPrivateChatId { get; private set; }

        /// <summary>
        /// Gets the multiparty chat Id that refers to a multiparty chat in the
        /// underlying connector.
        /// </summary>
        public string ConnectorMultipartyChatId { get; }

		/// <summary>
		/// Gets the state of this instance.
		/// </summary>
		public MultipartyChatModelState State
		{
			get { return stateMachine.State; }
		}
        
        /// <summary>
        /// Gets the information about the last <see cref="MultipartyChatModelState.Ended"/> change of state,
        /// or <c>null</c> if the chat is not in that state.
        /// </summary>
        public MultipartyChatStateChangeReason? LastStateChangeReason { get; private set; }

		/// <summary>
		/// Gets the supported modalities in this chat.
		/// </summary>
		/// <remarks>
		/// It is to the responsibility of the controller 
		/// that owns this instance to set its value.
		/// </remarks>
		public SupportedChatModalities ActiveModalities { get; private set; }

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
		public void Create(IEnumerable<string> userIds)
		{
			AssertionHelper.NotNull(userIds, "userIds");

			AssertNotDisposed("create multiparty chat");

			if (!stateMachine.Transition(MultipartyChatModelState.Creating))
			{
				throw new InvalidModelStateException(
					"Cannot create multiparty chat with ID '" +
					Id + "' as it is already being initialized.");
			}

			var localUserId = sessionStateModel.LocalUserId;
            // The local user and duplicate IDs are removed, ignoring case. For example, given
            // "Bob", "bob", "Me" with local user "me", only "Bob" is invited.
            var distinctUserIds = userIds.Except(localUserId.ToEnumerable(), StringComparer.OrdinalIgnoreCase).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

			Logger.Verbose(
				"Creating multiparty chat '{0}' on underlying connector with ID '{1}' and '{2}' initial participants '{3}'.", 
				Id, 
				ConnectorMultipartyChatId, 
				distinctUserIds.Count, 
				string.Join(", ", distinctUserIds));

			// The local user is placed first in the joining list, because the invited list no
			// longer contains it.
			multipartyChatParticipantsModel.SetInitialJoiningParticipants(sessionStateModel.LocalUserId.ToEnumerable().Concat( distinctUserIds));

			DoCreateMultipartyChat(distinctUserIds);
        }
		        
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
        public void TryJoin()
		{
			AssertNotDisposed("create multiparty chat");

			// Idle is rejected so that a join always follows an initialization. Joined, Joining
			// and Ended return quietly, which means repeated or late join requests are harmless.
			if (stateMachine.State == MultipartyChatModelState.Idle)
			{
				throw new InvalidModelStateException(
					"Cannot join multiparty chat with ID '" +
					Id + "' as is has not been initialized.");
			}

			if (!stateMachine.Transition(MultipartyChatModelState.Joining))
			{
				if (State == MultipartyChatModelState.Joined 
					|| State == MultipartyChatModelState.Joining 
					|| State == MultipartyChatModelState.Ended)
				{
					Logger.Verbose(
						"Abandoning joining multiparty chat '{0}' as the multiparty chat state is '{1}'.",
						Id,
						stateMachine.State);

					return;
				}

				throw new InvalidModelStateException(
					string.Format(
						"Cannot join multiparty chat with ID '{0}' as its current state is '{1}'.",
						Id,
						stateMachine.State));
			}

			multipartyChatParticipantsModel.SetInitialJoiningParticipants(sessionStateModel.LocalUserId.ToEnumerable());

			Logger.Verbose("Joining multiparty chat '{0}' on underlying connector with ID '{1}'.", Id, ConnectorMultipartyChatId);

			DoJoinMultipartyChat();
		}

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
		public void InitializeAsIncoming()
		{
			AssertNotDisposed("initialize multiparty chat as incoming");

			if (!stateMachine.Transition(MultipartyChatModelState.Incoming))
			{
				throw new InvalidModelStateException(
					"Cannot initialize multiparty with ID '" +
					Id + "' as it has already being initialized.");
			}
		}

		/// <summary>
		/// Initializes this instance as an existing escalating conversation.
		/// </summary>
		/// <param name="originatorPrivateChatId">
		/// The ID of the one-to-one conversation that created the multiparty chat as an escalation.
		/// </param>
		/// <exception cref="InvalidModelStateException">
		/// Thrown when this instance is already initialized.
		/// </exception>
		public void InitializeAsEscalating(string originatorPrivateChatId)
		{
			AssertionHelper.NotNullOrEmpty(originatorPrivateChatId, "originatorPrivateChatId");
			AssertNotDisposed("initialize multiparty chat as escalating");

			// The state is checked first because Idle to Joining is an allowed transition, so the
			// Transition call below cannot fail from Idle. Unlike EscalateMultipartyChat, this
			// starts no connector call, and the state is settled later by connector events.
			if (stateMachine.State != MultipartyChatModelState.Idle)
			{
				throw new InvalidModelStateException(
					"Cannot initialize multiparty chat with ID '" +
					Id + "' as escalating as it " +
					"has already been initialized.");
			}

			stateMachine.Transition(MultipartyChatModelState.Joining);

			// Keep the chat that created this Multiparty as an escalation.
			// This allows us to later close it if needed.
			OriginatorPrivateChatId = originatorPrivateChatId;

			// The originator conversation ID is added as a joining participant next to the local
			// user.
			multipartyChatParticipantsModel.SetInitialJoiningParticipants(
				sessionStateModel.LocalUserId.ToEnumerable().Concat(originatorPrivateChatId.ToEnumerable()));

			Logger.Info(
				"Initialized multiparty chat model with ID '{0}' and originator private chat ID '{1}' as an escalating multiparty chat.",
				Id,
				OriginatorPrivateChatId);
		}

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
		public void EscalateMultipartyChat(string privateConversationId, IEnumerable<string> invitedUserIds)
		{
			AssertionHelper.NotNullOrEmpty(privateConversationId, "privateConversationId");
			AssertionHelper.NotNull(invitedUserIds, "invitedUserIds");

			AssertNotDisposed("escalating to multiparty chat");

			// Only Idle, Incoming and InLobby fail to move to Joining, so this throws after a
			// first initialization, including a second escalation.
			if (!stateMachine.Transition(MultipartyChatModelState.Joining))
			{
				Logger.Verbose(
					"Abandoning escalation of multiparty chat with ID '{0}' as the model state is '{1}'.",
					Id,
					State);

				throw new InvalidModelStateException(
					"Cannot escalate multiparty chat with ID '" + Id + "' as it is " +
						"not in a state in which escalation is allowed.");
			}

			multipartyChatParticipantsModel.SetInitialJoiningParticipants(
				sessionStateModel.LocalUserId.ToEnumerable().Concat(invitedUserIds).Concat(privateConversationId.ToEnumerable()));

			DoEscalateMultipartyChat(privateConversationId, invitedUserIds);
		}

		/// <summary>
		/// Closes this multiparty chat.
		/// </summary>
		public void TryClose()
		{
			AssertNotDisposed("close multiparty chat");

			// ClosedLocally is recorded as part of the transition, so it is visible when Ended is
			// raised. If the state cannot move to Ended, for example because it is already Ended
			// or still Idle, nothing is sent to the connector.
			if (!stateMachine.Transition(MultipartyChatModelState.Ended, () => LastStateChangeReason = MultipartyChatStateChangeReason.ClosedLocally))
			{
				Logger.Verbose(
					"Abandoning closing multiparty chat with ID '{0}' as the current state is '{1}'.",
					Id,
					stateMachine.State);

				return;
			}

			try
			{
				Logger.Verbose(
					"Closing multiparty chat '{0}' on underlying connector with ID '{1}' and disabling the multiparty chat participants model.",
					Id,
					ConnectorMultipartyChatId);
				// The participants model is disabled before the connector chat is closed. Close
				// failures are only logged, because the model has already reached Ended whatever
				// the connector does.
				multipartyChatParticipantsModel.TryDisableForClosing();
				connector.CloseMultipartyChat(ConnectorMultipartyChatId);
			}
			catch (ArgumentException exception)
			{
				Logger.Error("Failed to close multiparty chat '{0}'. See the " +
					"exception for details.", exception, Id);
			}
			catch (NotSupportedException exception)
			{
				Logger.Error("Failed to close multiparty chat '{0}' because " +
					"the operation is not supported. See the exception for " +
					"details.", exception, Id);
			}
			catch (ObjectDisposedException exception)
			{
				Logger.Error("Failed to close multiparty chat '{0}'. See the " +
					"exception for details.", exception, Id);
			}
			catch (InvalidOperationException exception)
			{
				Logger.Error("Failed to close multiparty chat '{0}'. See the " +
					"exception for details.", exception, Id);
			}
		}

		/// <summary>
		/// Disposes of the resources associated with this instance in such a manner that
		/// the current state is always maintained (by avoiding further state transitions).
		/// </summary>
		public void Dispose()
		{
			// This returns at once when the instance is already disposed, so the handlers are
			// removed only once. Disposed is the final state, and every later operation then
			// throws ObjectDisposedException.
			if (!stateMachine.Transition(MultipartyChatModelState.Disposed))
			{
				return;
			}

			// The handler on the participants model stays subscribed. Only the state machine
			// handler and the connector handlers are removed here.
			stateMachine.StateChanged -= OnStateChanged;

			connector.MultipartyChatEnded -= OnMultipartyChatEnded;
			connector.MultipartyChatJoined -= OnMultipartyChatJoined;
			connector.MultipartyChatLobbyEntered -= OnMultipartyChatLobbyEntered;
			connector.MultipartyChatActiveModalitiesChanged -= OnMultipartyChatActiveModalitesChanged;
		}

		/// <summary>
		/// Converts a <see cref="MultipartyChatEndedReason"/> into
		/// a <see cref="MultipartyChatStateChangeReason"/>.
		/// </summary>
		/// <param name="multipartyEndedReason">
		/// The reason for a multiparty chat having ended that will
		/// be converted.
		/// </param>
		/// <returns>
		/// A <see cref="MultipartyChatStateChangeReason"/> that represents the
		/// reason for a multiparty chat having transitioned to the
		/// <see cref="MultipartyChatModelState.Ended"/> state.
		/// </returns>
		private static MultipartyChatStateChangeReason GetStateChangeReason(MultipartyChatEndedReason multipartyEndedReason)
        {
			switch (multipartyEndedReason)
			{
				case MultipartyChatEndedReason.ModalityDisabled:
					return MultipartyChatStateChangeReason.MultipartyDisabled;

				case MultipartyChatEndedReason.InvitationAbandoned:
					return MultipartyChatStateChangeReason.InvitationAbandoned;

				case MultipartyChatEndedReason.UserDenied:
					return MultipartyChatStateChangeReason.UserDenied;

				// Any reason not listed here, including any added later, is reported as a plain
				// MultipartyEnded.
				default:
					return MultipartyChatStateChangeReason.MultipartyEnded;
			}
		}
		
		/// <summary>
		/// Creates a multiparty chat with a specified initial set of participants.
		/// </summary>
		/// <param name="userIds">
		/// The identifiers of the initial participants.
		/// </param>
		private async void DoCreateMultipartyChat(IEnumerable<string> userIds)
		{
			// Errors must be caught here, because this is an async void method and the caller has
			// already returned. Every handled failure moves the chat to Ended so it never stays
			// stuck in Creating.
			try
			{
				var multipartyResult = await connector
					.CreateMultipartyChatAsync(ConnectorMultipartyChatId, userIds, Subject);
				
				Logger.Verbose(
					"Declaring initialization of multiparty chat with ID '{0}' complete " +
						"with creation result '{1}'.",
					Id,
					multipartyResult);

				// The participants model is filled inside the transition callback, so it is
				// already initialized when Joined is raised and the modalities queue starts. If
				// the transition fails because the chat has since ended, been closed or been
				// disposed, the chat that was just created on the connector is closed again so
				// that it is not left open.
				if (!stateMachine.Transition(MultipartyChatModelState.Joined, 
					() => SafeUpdateMultipartyChatParticipantsModel((mcpm, state) =>
					{
						mcpm.Initialize(sessionStateModel.LocalUserId, System.Linq.Enumerable.Empty<MultipartyChatParticipant>(), state);
					}, 
						multipartyResult.Invitations, 
						"initialize multiparty chat participants model with pending invitations")))
				{
					Logger.Verbose(
						"Abandoning initialization of multiparty chat with ID '{0}' by " +
							"cleaning up the created multiparty chat with connector ID '{1}' " +
							"as the model state is '{2}'.",
						Id,
						ConnectorMultipartyChatId,
						State);

					SafeCloseMultipartyChat();
				}
			}
			catch (ArgumentException argumentException)
			{
				Logger.Error(
					"Failed to initialize multiparty chat with ID '{0}' as the associated " +
						"connector multiparty chat ID '{1}' is not valid. See the " +
						"exception for details. The multiparty chat will be declared as ended.",
					argumentException,
					Id,
					ConnectorMultipartyChatId);

				TryMarkAsEnded();
			}
			catch (NotSupportedException notSupportedException)
			{
				Logger.Error(
					"Failed to initialize multiparty chat with ID '{0}' as the connector does not " +
						"supported multiparty conversations. See the exception for details. The multiparty " +
						"chat will be declared as ended.",
					notSupportedException,
					Id);

				TryMarkAsEnded();
			}
			catch (ObjectDisposedException objectDisposedException)
			{
				Logger.Verbose(
					"Ignoring failure to initialize multiparty chat with ID '{0}' as the connector " +
						"has been disposed. See the exception for details. The multiparty " +
						"chat will be declared as ended.",
					objectDisposedException,
					Id);

				TryMarkAsEnded();
			}
			catch (InvalidOperationException invalidOperationException)
			{
				Logger.Error(
					"Failed to initialize multiparty chat with ID '{0}' as the connector is " +
						"not in a state that in which a multiparty conversation can be created. " +
						"See the exception for details. The multiparty chat will be declared as ended.",
					invalidOperationException,
					Id);

				TryMarkAsEnded();
			}
			catch (TimeoutException timeoutException)
			{
				Logger.Error(
					"Failed to initialize multiparty chat with ID '{0}' as the operation timed out. " +
						"See the exception for details. The multiparty chat will be declared as ended.",
					timeoutException,
					Id);

				TryMarkAsEnded();
			}
			catch (OperationCanceledException operationCanceledException)
			{
				Logger.Error(
					"Failed to initialize multiparty chat with ID '{0}' as the operation was cancelled. " +
						"See the exception for details. The multiparty chat will be declared as ended.",
					operationCanceledException,
					Id);

				TryMarkAsEnded();
			}
			catch (MultipartyChatCreationException creationException)
			{
				Logger.Error(
					"Failed to initialize multiparty chat with ID '{0}'. " +
						"See the exception for details. The multiparty chat will be declared as ended.",
					creationException,
					Id);

				TryMarkAsEnded();
			}
		}

		/// <summary>
		/// Escalates a chat with a single participant to a Multiparty Chat.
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
		/// <remarks>
		/// This method is asynchronous in nature, and hence it does not block
		/// the caller, but it is assumed that the caller will not dispose of
		/// this instance prior to complete.
		/// </remarks>
		private async void DoEscalateMultipartyChat(string privateConversationId, IEnumerable<string> invitedUserIds)
		{
			AssertionHelper.NotNullOrEmpty(privateConversationId, "privateConversationId");
			AssertionHelper.NotNull(invitedUserIds, "invitedUserIds");
			
			// Failures end the chat. ArgumentException is not caught here and would escape this
			// async void method.
			try
			{
				var multipartyResult = await connector
					.EscalateToMultipartyChatAsync(
						ConnectorMultipartyChatId,
						privateConversationId,
						Subject,
						invitedUserIds);
				
				// Unlike creation, the participants model is initialized after Joined is raised.
				// Because of this, the first Joined subscribers may see a participants model that
				// is not yet populated.
				if (!stateMachine.Transition(MultipartyChatModelState.Joined))
				{
					Logger.Verbose(
						"Abandoning initialization of multiparty chat with ID '{0}' by " +
							"cleaning up the escalated multiparty chat with connector ID '{1}' " +
							"as the model state is '{2}'.",
						Id,
						ConnectorMultipartyChatId,
						State);

					SafeCloseMultipartyChat();
					return;
				}

				multipartyChatParticipantsModel.Initialize(sessionStateModel.LocalUserId, multipartyResult.Participants, multipartyResult.Invitations);
			}
			catch (ObjectDisposedException objectDisposedException)
			{
				Logger.Error(
					"Failed to escalate the multiparty chat '{0}' as the connector has been disposed. " +
						"See the exception for details. The multiparty chat " +
						"will be declared as ended.",
					objectDisposedException,
					Id);
				
				TryMarkAsEnded();
			}
			catch (InvalidOperationException invalidOperationException)
			{
				Logger.Error(
					"Failed to escalate the multiparty chat '{0}' as the connector is not in a state " +
						"in which a conversation can be escalated to a multiparty. " +
						"See the exception for details. The multiparty chat " +
						"will be declared as ended.",
					invalidOperationException,
					Id);
				
				TryMarkAsEnded();
			}
			catch (OperationCanceledException operationCanceledException)
			{
				Logger.Error(
					"Failed to escalate the multiparty chat '{0}' as the operation was canceled. " +
						"See the exception for details. The multiparty chat " +
						"will be declared as ended.",
					operationCanceledException,
					Id);
				
				TryMarkAsEnded();
			}
			catch (TimeoutException exception)
			{
				Logger.Error(
					"Failed to escalate the multiparty chat '{0}' as the operation timed out. " +
						"See the exception for details. The multiparty chat " +
						"will be declared as ended.",
					exception,
					Id);
				
				TryMarkAsEnded();
			}
			catch (MultipartyChatEscalationException multipartyException)
			{
				Logger.Error(
					"Failed to escalate the multiparty chat '{0}' as escalation failed. " +
						"See the exception for details. The multiparty chat " +
						"will be declared as ended.",
					multipartyException,
					Id);
				
				TryMarkAsEnded();
			}
			catch (NotSupportedException multipartyException)
			{
				Logger.Error(
					"Failed to escalate the multiparty chat '{0}' as it is not supported. " +
						"See the exception for details. The multiparty chat " +
						"will be declared as ended.",
					multipartyException,
					Id);
				
				TryMarkAsEnded();
			}
		}
        
        /// <summary>
        /// Joins the multiparty chat in the underlying connector.
        /// </summary>
        private async void DoJoinMultipartyChat()
		{
			// All expected join failures are caught so that this async void method never throws to
			// its caller.
			try
			{
				var joinResult = await connector
					.JoinMultipartyChatAsync(ConnectorMultipartyChatId);

				if (joinResult is MultipartyChatLobbyResult)
				{
					// A lobby result only moves the model to InLobby. A later connector Joined
					// event moves it on to Joined. If the connector's Joined event has already
					// arrived, InLobby is not allowed from Joined, so this only logs a warning and
					// keeps the joined chat. In any other state the chat is closed.
					if (!stateMachine.Transition(MultipartyChatModelState.InLobby))
					{
						if (State != MultipartyChatModelState.Joined)
						{
							Logger.Verbose(
								"Abandoning joining of multiparty chat with ID '{0}' by " +
								"cleaning up the multiparty chat with connector ID '{1}' " +
								"as the model state is '{2}'.",
								Id,
								ConnectorMultipartyChatId,
								State);

							SafeCloseMultipartyChat();
							return;
						}
						
						Logger.Warn(
							"Unable to transition Joining multiparty chat with ID '{0}' and " +
							"connector ID '{1}' to InLobby state as the model state is '{2}'.",
							Id,
							ConnectorMultipartyChatId, 
							State);
					}

					return;
				}

				// Any result that is not a lobby result is expected to be a join result. A
				// different type would throw InvalidCastException, which is not caught.
				var multipartyChatJoinResult = (MultipartyChatJoinResult) joinResult;

				Logger.Verbose(
					"Declaring joining of multiparty chat with ID '{0}' complete with join result '{1}'.",
					Id,
					multipartyChatJoinResult);

				// Same ordering as in creation: the participants are set before Joined is
				// announced. Here there are no pending invitations, so an empty invitation map is
				// passed. If the join loses a race with Ended, Disposed or a connector Joined
				// event, the connector chat is closed.
				if (!stateMachine.Transition(MultipartyChatModelState.Joined,
					() => SafeUpdateMultipartyChatParticipantsModel((mcpm, state) =>
					{
						mcpm.Initialize(sessionStateModel.LocalUserId, state, new Dictionary<string, Task<MultipartyChatInvitationResult>>());
					}, 
						multipartyChatJoinResult.Participants, 
						"initialize multiparty chat participants model with joined participants")))
				{
					Logger.Verbose(
						"Abandoning joining of multiparty chat with ID '{0}' by " +
							"cleaning up the joined multiparty chat with connector ID '{1}' " +
							"as the model state is '{2}'.",
						Id,
						ConnectorMultipartyChatId,
						State);

					SafeCloseMultipartyChat();
				}
			}
			catch (ArgumentException argumentException)
			{
				Logger.Error(
					"Failed to join multiparty chat with ID '{0}' as the associated " +
						"connector multiparty chat ID '{1}' is not valid. See the " +
						"exception for details. The multiparty chat will be declared as ended.",
					argumentException,
					Id,
					ConnectorMultipartyChatId);

				TryMarkAsEnded();
			}
			catch (NotSupportedException notSupportedException)
			{
				Logger.Error(
					"Failed to join multiparty chat with ID '{0}' as the connector does not " +
						"supported multiparty conversations. See the exception for details. The multiparty " +
						"chat will be declared as ended.",
					notSupportedException,
					Id);

				TryMarkAsEnded();
			}
			catch (ObjectDisposedException objectDisposedException)
			{
				Logger.Verbose(
					"Ignoring failure to join multiparty chat with ID '{0}' as the connector " +
						"has been disposed. See the exception for details. The multiparty " +
						"chat will be declared as ended.",
					objectDisposedException,
					Id);

				TryMarkAsEnded();
			}
			catch (InvalidOperationException invalidOperationException)
			{
				Logger.Error(
					"Failed to join multiparty chat with ID '{0}' as the connector is " +
						"not in a state that in which a multiparty conversation can be created. " +
						"See the exception for details. The multiparty chat will be declared as ended.",
					invalidOperationException,
					Id);

				TryMarkAsEnded();
			}
			catch (TimeoutException timeoutException)
			{
				Logger.Error(
					"Failed to join multiparty chat with ID '{0}' as the operation timed out. " +
						"See the exception for details. The multiparty chat will be declared as ended.",
					timeoutException,
					Id);

				TryMarkAsEnded();
			}
			catch (OperationCanceledException operationCanceledException)
			{
				Logger.Error(
					"Failed to join multiparty chat with ID '{0}' as the operation was canceled. " +
						"See the exception for details. The multiparty chat will be declared as ended.",
					operationCanceledException,
					Id);

				TryMarkAsEnded();
			}
			catch (MultipartyChatJoinException joinException)
			{
				// AlreadyJoining means a join is already in progress for this chat. The model
				// stays in Joining so that the connector's joined or ended event can settle the
				// state, instead of ending it here.
				if (joinException.FailureReason == MultipartyChatJoinFailureReason.JoinInProgress)
				{
					Logger.Verbose(
						"Failed to join multiparty with ID '{0}' as it is already joining. " +
							"See the exception for details. The multiparty chat will wait for a join/ended event.",
						joinException,
						Id);

					return;
				}

				Logger.Error(
					"Failed to join multiparty with ID '{0}'. " +
						"See the exception for details. The multiparty chat will be declared as ended.",
					joinException,
					Id);

				TryMarkAsEnded();
			}
		}

		/// <summary>
		/// Receives notification of a multiparty chat having ended,
		/// as observed using the underlying connector.
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="multipartyChatEndedEventArgs">
		/// A <see cref="MultipartyChatEndedEventArgs"/> containing event data.
		/// </param>
		private void OnMultipartyChatEnded(object sender, MultipartyChatEndedEventArgs multipartyChatEndedEventArgs)
		{
			// The connector raises events for every chat it holds. Only events whose chat ID
			// matches this one, ignoring case, are handled.
			if(!ConnectorMultipartyChatId.Equals(multipartyChatEndedEventArgs.ChatId, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			var stateChangeReason = GetStateChangeReason(multipartyChatEndedEventArgs.MultipartyEndedReason);
			
			Logger.Verbose(
				"Handling notification multiparty chat end for multiparty with ID '{0}' by declaring " +
					"multiparty chat as ended and setting last state change reason to '{1}'.", 
					Id,
					stateChangeReason);

			// The reason is set inside the transition, so handlers of the Ended event already see
			// it. A chat that has already ended keeps its first reason, because Ended to Ended is
			// not an allowed transition.
			if (!stateMachine.Transition(MultipartyChatModelState.Ended, () =>
				{
					LastStateChangeReason = stateChangeReason;
				}))
			{
				Logger.Verbose("Ignoring failure to set multiparty chat with ID '{0}' as ended. " +
					"The current state is '{1}'.", Id, stateMachine.State);
			}
		}

		/// <summary>
		/// Receives notification of a multiparty chat having been joined,
		/// as observed using the underlying connector.
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="multipartyChatJoinedEventArgs">
		/// A <see cref="MultipartyChatJoinedEventArgs"/> containing event data.
		/// </param>
		private void OnMultipartyChatJoined(
            object sender,
            MultipartyChatJoinedEventArgs multipartyChatJoinedEventArgs)
		{
			if(!ConnectorMultipartyChatId.Equals(multipartyChatJoinedEventArgs.ChatId, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

            var participants = multipartyChatJoinedEventArgs.Participants;

			Logger.Verbose(
				"Handling notification of multiparty chat join for multiparty with ID '{0}' by " +
					"declaring multiparty chat as joined and populating participants with '{1}' " +
					"participants: '{2}'.",
				Id,
				participants.Count(),
				string.Join(", ", participants));
            
			// Note that if the state of an instance changes to Joined, that
			// implies that the model it contains is also populated.
			if (!stateMachine.Transition(MultipartyChatModelState.Joined, 
				() => SafeUpdateMultipartyChatParticipantsModel(
						(mcpm, state) =>
						{
							mcpm.Initialize(
								sessionStateModel.LocalUserId, 
								state,
								new Dictionary<string, Task<MultipartyChatInvitationResult>>());
						}, 
						participants, 
						"initialize multiparty chat participants model with joined participants")))
				{
				Logger.Verbose("Ignoring failure to set multiparty chat with ID '{0}' as joined. " +
					"The current state is '{1}'.", Id, State);
			}
		}

		/// <summary>
		/// Receives notification of a multiparty chat having been moved into the lobby,
		/// as observed using the underlying connector.
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="multipartyChatLobbyEnteredEventArgs">
		/// A <see cref="MultipartyChatLobbyEnteredEventArgs"/> containing event data.
		/// </param>
		private void OnMultipartyChatLobbyEntered(
			object sender,
			MultipartyChatLobbyEnteredEventArgs multipartyChatLobbyEnteredEventArgs)
		{
			if (!ConnectorMultipartyChatId.Equals(multipartyChatLobbyEnteredEventArgs.MultipartyChatId, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			Logger.Verbose(
				"Handling notification of multiparty chat lobby entered for multiparty with ID '{0}' by " +
				"declaring multiparty chat as InLobby.",
				Id);

			if (!stateMachine.Transition(MultipartyChatModelState.InLobby))
			{
				Logger.Verbose("Ignoring failure to set multiparty chat with ID '{0}' as InLobby. " +
					"The current state is '{1}'.", Id, State);
			}
		}

		/// <summary>
		/// Updates the <see cref="ParticipantCount"/> on a multiparty participables change.
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="multipartyChatParticipantsStateChangedEventArgs">
		/// A <see cref="MultipartyChatParticipantsStateChangedEventArgs"/> containing event data.
		/// </param>
		private void OnMultipartyChatParticipantsChanged(
			object sender,
			MultipartyChatParticipantsStateChangedEventArgs multipartyChatParticipantsStateChangedEventArgs)
		{
			// Participants who have left are not counted. The event is raised only when the count
			// actually changes. For example, three members with one Left gives a count of 2.
			int participantCount = multipartyChatParticipantsModel.ChatParticipantsById.Values.Count(pm => pm.State != MultipartyChatParticipantState.Left);

			if (ParticipantCount == participantCount)
			{
				Logger.Verbose(
				"Handling notification of multiparty chat participants changed in multiparty '{0}' " +
					"by taking no action as the participant count '{1}' has remained the same.",
					Id,
					ParticipantCount);

				return;
			}

			Logger.Verbose(
				"Handling notification of multiparty chat participant count updated in multiparty '{0}' from '{1}' to '{2}' " +
				"by raising multiparty chat participant count changed event.",
				Id,
				ParticipantCount,
				participantCount);

			int previousParticipantCount = this.ParticipantCount;
			this.ParticipantCount = participantCount;

			// The null argument means no reason is given for a change in participant count.
			var stateChangedEventArgs = new StateChangedEventArgs<int>(previousParticipantCount, participantCount, null);

			EventUtilities.SafeRaise(this, ref MultipartyChatParticipantCountChanged, stateChangedEventArgs);
		}

		/// <summary>
		/// Receives notification of having transitioned from one state
		/// to another, within <see cref="stateMachine"/>.
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="stateChangedEventArgs">
		/// A <see cref="StateChangedEventArgs{TState}"/> containing event data.
		/// </param>
		private void OnStateChanged(object sender, StateChangedEventArgs<MultipartyChatModelState> stateChangedEventArgs)
		{
			var newState = stateChangedEventArgs.NewState;
			var previousState = stateChangedEventArgs.PreviousState;

			Logger.Info(
				"Multiparty chat state for '{0}' with underlying connector ID '{1}' has changed " +
					"from '{2}' to '{3}'. The state change will be propagated.",
				Id,
				ConnectorMultipartyChatId, 
				previousState,
				newState);

			// Subscribers to MultipartyChatStateChanged see Joined before any queued modality
			// change is applied. This is because the queue is started only after the event is
			// raised.
			EventUtilities.SafeRaise(this, ref MultipartyChatStateChanged, stateChangedEventArgs);

			// Starts processing after the Joined event has been raised. 
			if(newState == MultipartyChatModelState.Joined)
			{
				Logger.Verbose("Handling multiparty chat state changed to '{0}' for '{1}' by starting to process active modalities changes.", newState, Id);

				// Changes that arrive before Joined wait in the queue. ActiveModalities keeps its
				// constructor value until the chat is joined, and then the queued changes are
				// applied in order.
				activeModalitiesChangedActionQueue.Start();
			}
		}

		/// <summary>
		/// Attempts to mark this instance as having ended.
		/// </summary>
		/// <remarks>
		/// If this attempt is not allowed, then the method stops silently.
		/// </remarks>
		private void TryMarkAsEnded()
		{
			// This is used after connector failures. From Idle or Disposed the failure is only
			// logged, and the end is not recorded anywhere.
			if (!stateMachine.Transition(MultipartyChatModelState.Ended))
			{
				Logger.Verbose("Ignoring failure to set multiparty chat with ID '{0}' as ended. " +
					"The current state is '{1}'.", Id, stateMachine.State);
			}
		}

		/// <summary>
		/// Closes the associated multiparty chat in the connector.
		/// </summary>
		private void SafeCloseMultipartyChat()
		{
			// Only disposal of the connector is tolerated here. Any other exception reaches the
			// async void caller.
			try
			{
				multipartyChatParticipantsModel.TryDisableForClosing();
				connector.CloseMultipartyChat(ConnectorMultipartyChatId);
			}
			catch (ObjectDisposedException ode)
			{
				Logger.Verbose(
					"Abandoning closing multiparty chat with ID '{0}' and connector ID '{1}' as the " +
						"connector has been disposed. See the exception for details.",
					ode,
					Id,
					ConnectorMultipartyChatId);
			}
		}

		/// <summary>
		/// Checks whether this instance has been disposed, throwing an
		/// exception if it has.
		/// </summary>
		/// <param name="operationDescription">
		/// The description of the operation that caused this method
		/// to be called.
		/// </param>
		/// <exception cref="ObjectDisposedException">
		/// Thrown when this instance is disposed, where
		/// <see cref="State"/> is <see cref="MultipartyChatModelState.Disposed"/>.
		/// </exception>
		private void AssertNotDisposed(string operationDescription)
		{
			AssertionHelper.NotNull(operationDescription, "operationDescription");
			
			// Only the Disposed state is checked, so an Ended chat still accepts calls, and those
			// calls then fail on the state transitions instead.
			if (stateMachine.State == MultipartyChatModelState.Disposed)
			{
				throw new ObjectDisposedException("MultipartyChatModel", "Cannot " + operationDescription + " as " +
					"this instance has been disposed.");
			}
		}

		/// <summary>
		/// Invokes an update of the multiparty chat participants model, logging
		/// any failure caused by the model's state.
		/// </summary>
		/// <typeparam name="TState">
		/// The parameter type to pass via the action.
		/// </typeparam>
		/// <param name="action">
		/// The delegate to invoke.
		/// </param>
		/// <param name="state">
		/// The delegate parameter.
		/// </param>
		/// <param name="operationDescription">
		/// The operation description.
		/// </param>
		private void SafeUpdateMultipartyChatParticipantsModel<TState>(
			Action<IMultipartyChatParticipantsModel, TState> action, 
			TState state, 
			string operationDescription)
		{
			AssertionHelper.NotNull(action, "action");
			AssertionHelper.NotNull(operationDescription, "operationDescription");
			
			try
			{
				// Only disposal and invalid-state failures are logged and swallowed. Other
				// exceptions propagate out of the transition callback.
				action(multipartyChatParticipantsModel, state);
			}
			catch (ObjectDisposedException exception)
			{
				Logger.Error(
					"Failed to {0} as the model has been disposed. " +
						"See the exception for details.",
					exception,
					operationDescription);
			}
			catch (InvalidModelStateException exception)
			{
				Logger.Error(
					"Failed to {0} as the model is in an invalid state. " +
						"See the exception for details.",
					exception,
					operationDescription);
			}
		}

		/// <summary>
		/// Receives notification of any activeModalities changes
		/// to multiparty chats, enqueuing a request to update them when
		/// one occurs.
		/// </summary>
		/// <param name="sender">
		/// The source of the event.
		/// </param>
		/// <param name="eventArgs">
		/// Event data.
		/// </param>
		private void OnMultipartyChatActiveModalitesChanged(object sender, CaldaVex.Core.Collaboration.Connectors.MultipartyChatActiveModalitiesChangedEventArgs eventArgs)
		{
			if (!ConnectorMultipartyChatId.Equals(eventArgs.MultipartyChatId, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			// Changes are queued instead of applied here, so that updates are handled one at a
			// time and in arrival order. The queue is only started once the chat reaches Joined.
			activeModalitiesChangedActionQueue.Enqueue<SupportedChatModalities>(
				ProcessActiveModalitiesChanged, 
				eventArgs.ActiveModalities);
		}

		/// <summary>
		/// Updates the <see cref="ActiveModalities"/> when notified of a change.
		/// </summary>
		/// <param name="newModalities">
		/// The new modalities.
		/// </param>
		private void ProcessActiveModalitiesChanged(SupportedChatModalities newModalities)
		{
			Logger.Verbose("Handling active modalities changed for multiparty chat '{0}' by updating active modalities from '{1}' to '{2}'",
				Id,
				ActiveModalities,
				newModalities);

			ActiveModalities = newModalities;

			EventUtilities.SafeRaise(this, ref MultipartyChatActiveModalitiesChanged, new MultipartyChatActiveModalitiesChangedEventArgs(ActiveModalities));
		}
	}
}
