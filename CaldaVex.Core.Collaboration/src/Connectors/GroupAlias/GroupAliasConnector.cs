/*
 * Wraps an inner connector so that group chats carry per-user aliases, using a shared sessions
 * manager for all alias state. A per-instance state machine tracks the lifecycle: log on moves it
 * to LoggedOn and initializes the manager with the local user ID, and log off moves it to
 * LoggedOff and removes every alias-aware session. Joining a group registers an alias-aware
 * session and then starts initializing it with the participant IDs the inner join returns. Leaving
 * or being kicked removes that session. Outgoing messages lose any caller-supplied sender alias
 * metadata and get the local user's alias for that chat when one exists, and a newly joined remote
 * participant triggers an alias flush.
 */
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
	/// <summary>
	/// An <see cref="IConnector"/> implementation that is responsible for managing group compliance aliases.
	/// </summary>
	internal sealed class GroupAliasConnector : AbstractDecoratorConnector
	{
		/// <summary>
		/// Transition table built once in the static constructor and shared by all instances; each
		/// instance gets its own machine from it through CreateStateMachine.
		/// </summary>
		private static readonly StateMachineFactory<GroupAliasConnectorState> StateMachineFactory;
		private readonly StateMachine<GroupAliasConnectorState> stateMachine;
		private readonly IGroupAliasAwareSessionsManager groupAliasAwareSessionsManager;

		#region Constructors
		/// <summary>
		/// Allowed moves: Idle to LoggedOn, LoggedOff or Disposed; LoggedOn to LoggedOff or
		/// Disposed; LoggedOff only to Disposed. No entry leads back to LoggedOn and Disposed has
		/// no outgoing moves, so an instance has a single log on in its lifetime.
		/// </summary>
		static GroupAliasConnector()
		{
			StateMachineFactory = new StateMachineFactory<GroupAliasConnectorState>(GroupAliasConnectorState.Idle);
			StateMachineFactory.When(GroupAliasConnectorState.Idle)
				.CanTransition(GroupAliasConnectorState.LoggedOn)
				.CanTransition(GroupAliasConnectorState.LoggedOff)
				.CanTransition(GroupAliasConnectorState.Disposed);
			StateMachineFactory.When(GroupAliasConnectorState.LoggedOn)
				.CanTransition(GroupAliasConnectorState.LoggedOff)
				.CanTransition(GroupAliasConnectorState.Disposed);
			StateMachineFactory.When(GroupAliasConnectorState.LoggedOff)
				.CanTransition(GroupAliasConnectorState.Disposed);
		}

		/// <summary>
		/// Constructs a new <see cref="GroupAliasConnector"/> with the specified underlying <paramref name="connector"/>.
		/// </summary>
		/// <param name="connector">the underlying connector</param>
		/// <param name="groupAliasAwareSessionsManager">The group alias aware session manager</param>
		/// <exception cref="ArgumentNullException">thrown if any parameter is null</exception>
		public GroupAliasConnector(IShimmableConnector connector, IGroupAliasAwareSessionsManager groupAliasAwareSessionsManager) : base(connector, "Group Alias Connector")
		{
			AssertionHelper.NotNull(groupAliasAwareSessionsManager, nameof(groupAliasAwareSessionsManager));

			this.groupAliasAwareSessionsManager = groupAliasAwareSessionsManager;
			stateMachine = StateMachineFactory.CreateStateMachine();
			// Both handlers stay attached for the life of the instance and are detached in
			// DoDispose.
			this.groupAliasAwareSessionsManager.GroupAliasChanged += OnGroupAliasChanged;
			this.groupAliasAwareSessionsManager.LocalUserGroupAliasChanged += OnLocalUserGroupAliasChanged;
		}
		#endregion //Constructors

		#region Overrides
		/// <see cref="AbstractDecoratorConnector.LogOnAsync(ClaimsIdentity, PresenceState?)"/>
		public override async Task<LogOnResult> LogOnAsync(ClaimsIdentity claimsIdentity, PresenceState? presenceState)
		{
			AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));
			AssertNotDisposed(nameof(LogOnAsync));

			// The inner log on completes before the state changes, so if it throws, the state
			// stays as it was and the manager is never initialized.
			LogOnResult logOnResult = await base.LogOnAsync(claimsIdentity, presenceState);
			string localUserId = logOnResult.LocalUserId;
			stateMachine.Transition(GroupAliasConnectorState.LoggedOn);

			Logger.Verbose("Handling completion of log on of claims identity '{0}' with log on result '{1}' by initializing group alias aware session manager with local user ID '{2}'.", claimsIdentity, logOnResult, localUserId);
			// Runs only after the transition succeeds, so the manager is initialized at most once
			// per instance.
			groupAliasAwareSessionsManager.Initialize(localUserId);

			return logOnResult;
		}

		/// <see cref="AbstractDecoratorConnector.LogOffAsync()"/>
		public override async Task LogOffAsync()
		{
			AssertNotDisposed(nameof(LogOffAsync));
			AssertLoggedOn(nameof(LogOffAsync));

			// If the inner log off throws, the state stays LoggedOn and the sessions are kept.
			await base.LogOffAsync();
			stateMachine.Transition(GroupAliasConnectorState.LoggedOff);

			Logger.Verbose("Handling completion of log off or local user '{0}' by removing all group alias aware sessions.", LocalUserId);
			groupAliasAwareSessionsManager.RemoveAllGroupAliasAwareSessions();
		}

		/// <see cref="AbstractDecoratorConnector.JoinGroupAsync(string)"/>
		public override async Task<JoinGroupResult> JoinGroupAsync(string groupId)
		{
			AssertionHelper.NotNull(groupId, nameof(groupId));
			AssertNotDisposed(nameof(JoinGroupAsync));
			AssertLoggedOn(nameof(JoinGroupAsync));

			// The session is registered before the inner join is awaited, so it already exists
			// while the join is in progress.
			IGroupAliasAwareSession groupAliasAwareSession = groupAliasAwareSessionsManager.AddGroupAliasAwareSession(groupId);

			JoinGroupResult joinGroupResult = await base.JoinGroupAsync(groupId);

			Logger.Verbose("Handling completion of group join for group '{0}' with result '{1}' by initializing group alias aware session '{2}'.", groupId, joinGroupResult, groupAliasAwareSession);
			// Participants and metadata are copied, but the third argument becomes the task that
			// initializes the session with the joined participants' user IDs. It is not awaited
			// here, so the join returns without waiting for it, and callers see alias setup
			// failures only through that task.
			return new JoinGroupResult(joinGroupResult.GroupParticipants, joinGroupResult.Metadata, InitializeGroupAliasAwareSession(groupAliasAwareSession, joinGroupResult.GroupParticipants.Select(groupParticipant => groupParticipant.UserId).ToList()));
		}

		/// <see cref="AbstractDecoratorConnector.LeaveGroupAsync(string)"/>
		public override async Task LeaveGroupAsync(string groupId)
		{
			AssertionHelper.NotNull(groupId, nameof(groupId));
			AssertNotDisposed(nameof(LeaveGroupAsync));
			AssertLoggedOn(nameof(LeaveGroupAsync));

			await base.LeaveGroupAsync(groupId);

			Logger.Verbose("Handling completion of group leave for group '{0}' by removing group alias aware session.", groupId);
			// The session is removed only after the inner leave completes; if the leave throws,
			// the session stays.
			groupAliasAwareSessionsManager.RemoveGroupAliasAwareSession(groupId);
		}

		/// <see cref="AbstractDecoratorConnector.SendMessageAsync(string, IMessageContent)"/>
		public override Task<IMessage> SendMessageAsync(string chatId, IMessageContent message)
		{
			AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
			AssertionHelper.NotNull(message, nameof(message));
			AssertNotDisposed(nameof(SendMessageAsync));
			AssertLoggedOn(nameof(SendMessageAsync));

			// Calls this class's own overload, not the inner connector, so the alias metadata
			// rules below apply to this path too.
			return SendMessageAsync(chatId, message, Enumerable.Empty<IMessageMetadata>());
		}

		/// <see cref="AbstractDecoratorConnector.SendMessageAsync(string, IMessageContent, IEnumerable{IMessageMetadata})"/>
		public override async Task<IMessage> SendMessageAsync(string chatId, IMessageContent message, IEnumerable<IMessageMetadata> metadata)
		{
			AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
			AssertionHelper.NotNull(message, nameof(message));
			AssertionHelper.NotNull(metadata, nameof(metadata));
			AssertNotDisposed(nameof(SendMessageAsync));
			AssertLoggedOn(nameof(SendMessageAsync));

			// Drops any sender alias the caller supplied so only the manager's alias can be sent.
			// For example, metadata [A, SenderAlias "x"] becomes [A, SenderAlias "bob"] when the
			// local alias is "bob", and just [A] when there is none. The filter is lazy and runs
			// when the inner connector enumerates the metadata.
			metadata = metadata.Where(m => !(m is SenderAliasMessageMetadata));

			string localUserGroupAlias = await groupAliasAwareSessionsManager.GetLocalUserGroupAliasAsync(chatId);
			if (localUserGroupAlias != null)
			{
				Logger.Verbose("Processing operation to send message to '{0}' by injecting alias metadata for local alias '{1}'.", chatId, localUserGroupAlias);
				metadata = metadata.Append(new SenderAliasMessageMetadata(localUserGroupAlias));
			}

			// Goes to the inner connector directly, bypassing the base overload.
			return await Connector.SendMessageAsync(chatId, message, metadata);
		}

		/// <see cref="AbstractDecoratorConnector.SetGroupAliasAsync(string, string)"/>
		public override Task<ILocalUserGroupAliasId> SetGroupAliasAsync(string groupId, string groupAlias)
		{
			AssertionHelper.NotNull(groupId, nameof(groupId));
			AssertNotDisposed(nameof(SetGroupAliasAsync));
			AssertLoggedOn(nameof(SetGroupAliasAsync));

			// Handled entirely by the manager; the inner connector is not involved in setting an
			// alias.
			return groupAliasAwareSessionsManager.SetAliasAsync(groupId, groupAlias);
		}

		/// <see cref="AbstractDecoratorConnector.DoDispose(bool)"/>
		protected override void DoDispose(bool disposing)
		{
			// Base disposal runs first, then the manager is disposed, its handlers are detached
			// and the state becomes Disposed, which every other state may move to.
			base.DoDispose(disposing);

			groupAliasAwareSessionsManager.Dispose();
			groupAliasAwareSessionsManager.GroupAliasChanged -= OnGroupAliasChanged;
			groupAliasAwareSessionsManager.LocalUserGroupAliasChanged -= OnLocalUserGroupAliasChanged;
			stateMachine.Transition(GroupAliasConnectorState.Disposed);
		}

		/// <see cref="AbstractDecoratorConnector.OnGroupSessionKicked(object, GroupKickedEventArgs)"/>
		protected override void OnGroupSessionKicked(object sender, GroupKickedEventArgs groupKickedEventArgs)
		{
			string groupId = groupKickedEventArgs.GroupId;

			Logger.Verbose("Handling kick of group session for group '{0}' by removing group alias aware session.", groupId);
			// The session is removed before the notification reaches the base implementation.
			groupAliasAwareSessionsManager.RemoveGroupAliasAwareSession(groupId);

			base.OnGroupSessionKicked(sender, groupKickedEventArgs);
		}

		/// <see cref="AbstractDecoratorConnector.OnParticipantsChanged(object, GroupParticipantChangedEventArgs)"/>
		protected override void OnParticipantsChanged(object sender, GroupParticipantChangedEventArgs participantChangedEventArgs)
		{
			// The base handler runs first. After it, departed participants and the local user are
			// skipped, and only another user joining leads to a flush for that user in that group.
			base.OnParticipantsChanged(sender, participantChangedEventArgs);

			string groupId = participantChangedEventArgs.GroupId;
			string userId = participantChangedEventArgs.Participant.UserId;
			if (!participantChangedEventArgs.IsActive) // participant has left
			{
				Logger.Verbose("Handling notification of participant change in group '{0}' for participant '{1}' by taking no action as the participant has left.", groupId, userId);
				return;
			}

			// The comparison ignores case, so "ALICE" matches a local user ID of "alice".
			if (userId.Equals(LocalUserId, StringComparison.OrdinalIgnoreCase))
			{
				Logger.Verbose("Handling notification of participant change in group '{0}' for participant '{1}' by taking no action as the participant is the local user.", groupId, userId);
				return;
			}

			Logger.Verbose("Handling notification of participant change in group '{0}' for participant '{1}' by initiating flush of group alias as the participant has joined.", groupId, userId);
			groupAliasAwareSessionsManager.FlushAliasNotification(groupId, userId);
		}

		/// <see cref="AbstractDecoratorConnector.AssertNotDisposed(string)"/>
		protected override void AssertNotDisposed(string operationName)
		{
			AssertionHelper.NotNull(operationName, nameof(operationName));

			// The base receives the full message text. For example, LogOnAsync yields "perform
			// operation 'LogOnAsync' as this instance has been disposed."
			base.AssertNotDisposed($"perform operation '{operationName}' as this instance has been disposed.");
		}
		#endregion //Overrides

		#region Tidy code
		/// <summary>
		/// Returns the discovery result of the session's initialization. An ObjectDisposedException
		/// or InvalidOperationException becomes an OperationCanceledException that keeps the
		/// original as its inner exception; any other exception passes through unchanged.
		/// </summary>
		private static async Task<GroupAliasesDiscoveryResult> InitializeGroupAliasAwareSession(IGroupAliasAwareSession groupAliasAwareSession, IEnumerable<string> initialParticipantIds)
		{
			AssertionHelper.NotNull(groupAliasAwareSession, nameof(groupAliasAwareSession));
			AssertionHelper.NotNull(initialParticipantIds, nameof(initialParticipantIds));

			try
			{
				return await groupAliasAwareSession.InitializeAsync(initialParticipantIds);
			}
			catch (ObjectDisposedException ode)
			{
				// Although initialization cancellation is not ideal, the failure to initialize does not invalidate the join group result as it was only used for setting up group aliases.
				// Just in case this operation has been initiated during shutdown, transform the error into something more manageable for upstream consumers.
				throw new OperationCanceledException($"Failed to initialize group aliases for group '{groupAliasAwareSession.GroupId}' as the operation was canceled. See the inner exception for details.", ode);
			}
			catch (InvalidOperationException ioe)
			{
				// Although initialization cancellation is not ideal, the failure to initialize does not invalidate the join group result as it was only used for setting up group aliases.
				// Just in case this operation has been initiated while logging off, transform the error into something more manageable for upstream consumers.
				throw new OperationCanceledException($"Failed to initialize group aliases for group '{groupAliasAwareSession.GroupId}' as the operation was canceled. See the inner exception for details.", ioe);
			}
		}

		/// <summary>
		/// Fails with InvalidOperationException in any state other than LoggedOn: before log on,
		/// after log off and after disposal. Callers check disposal first, so after disposal the
		/// disposal error is the one raised.
		/// </summary>
		private void AssertLoggedOn(string operationName)
		{
			AssertionHelper.NotNull(operationName, nameof(operationName));

			if (stateMachine.State != GroupAliasConnectorState.LoggedOn)
			{
				throw new InvalidOperationException($"Cannot perform operation '{operationName}' as this instance is not logged on.");
			}
		}
		#endregion //Tidy code
	}
}
