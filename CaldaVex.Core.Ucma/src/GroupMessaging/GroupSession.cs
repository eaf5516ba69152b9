using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// UCMA implementation of the <see cref="IGroupSession"/> interface.
	/// </summary>
	internal sealed class GroupSession : IGroupSession
	{
		/// <summary>
		/// State machine factory that creates state machines for this session.
		/// </summary>
		private static readonly StateMachineFactory<GroupSessionState> StateMachineFactory;

		/// <summary>
		/// Helper that manages operations involving dates and time offsets.
		/// </summary>
		private readonly IServerTimeOffsetHelper serverTimeOffsetHelper;

		/// <summary>
		/// Chat room session wrapped by this instance.
		/// </summary>
		private readonly IWrappedChatRoomSession chatRoomSession;

		/// <summary>
		/// ID of the group managed by this instance.
		/// </summary>
		private readonly string groupId;

		/// <summary>
		/// Message legnth limit manager.
		/// </summary>
		private readonly IMessageLengthLimitManager messageLengthLimitManager;

		/// <summary>
		/// Local user resolver.
		/// </summary>
		private readonly IDependencyResolver<string> localUserResolver;

		/// <summary>
		/// Formatter instance to use for inbound messages.
		/// </summary>
		private readonly IMessageFormatter<WrappedChatMessage, MessageData> inboundMessageFormatter;

		/// <summary>
		/// Formatter instance to use for outbound messages.
		/// </summary>
		private readonly IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage> outboundMessageFormatter;

		/// <summary>
		/// Counter bundle with the performance counters to update.
		/// </summary>
		private readonly PerformanceCounterBundle counterBundle;

		/// <summary>
		/// Provider that notifies a consumer of message receipts.
		/// </summary>
		private readonly IEventReceivalProvider<ReceivedMessageEventData> messagereceiptProvider;

		/// <summary>
		/// Buffer that invokes message send operations asynchronously.
		/// </summary>
		private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

		/// <summary>
		/// Builder that constructs group metadata.
		/// </summary>
		private readonly IGroupMetadataBuilder groupMetadataBuilder;

		/// <summary>
		/// Factory that creates message send operation instances.
		/// </summary>
		private readonly ISendMessageAsyncOperationFactory sendMessageAsyncOperationFactory;

		/// <summary>
		/// Message ordering ID provider.
		/// </summary>
		private readonly IOrderingIdProvider messageOrderingIdProvider;

		/// <summary>
		/// Environment name.
		/// </summary>
		private readonly string environmentName;

		/// <summary>
		/// State machine.
		/// </summary>
		private readonly StateMachine<GroupSessionState> stateMachine;

		/// <summary>
		/// Static constructor.
		/// </summary>
		static GroupSession()
		{
			// Instantiate the state machine factory and define the valid state transitions.
			StateMachineFactory = new StateMachineFactory<GroupSessionState>(GroupSessionState.Idle);
			// These transitions are defined once in the static constructor and shared by every
			// instance. Any transition not listed makes Transition return false instead of
			// changing state.
			StateMachineFactory
				.When(GroupSessionState.Idle)
				.CanTransition(GroupSessionState.Joining)
				.CanTransition(GroupSessionState.Disposed);
			// Joining may go straight to Left, which is how a failed join is recorded without ever
			// counting as joined.
			StateMachineFactory
				.When(GroupSessionState.Joining)
				.CanTransition(GroupSessionState.Joined)
				.CanTransition(GroupSessionState.Left)
				.CanTransition(GroupSessionState.Disposed);
			StateMachineFactory
				.When(GroupSessionState.Joined)
				.CanTransition(GroupSessionState.Leaving)
				.CanTransition(GroupSessionState.Left)
				.CanTransition(GroupSessionState.Disposed);
			// Leaving may return to Joined, which LeaveAsync uses to roll back a failed leave so
			// the caller can retry it.
			StateMachineFactory
				.When(GroupSessionState.Leaving)
				.CanTransition(GroupSessionState.Left)
				.CanTransition(GroupSessionState.Joined)
				.CanTransition(GroupSessionState.Disposed);
			// Left is terminal apart from disposal. A session that has left, failed to join or
			// been kicked cannot be joined again, so a new instance is needed for a rejoin.
			StateMachineFactory
				.When(GroupSessionState.Left)
				.CanTransition(GroupSessionState.Disposed);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupSession"/> class.
		/// </summary>
		/// <param name="chatRoomSession">An instance of <see cref="IWrappedChatRoom"/> to wrap.</param>
		/// <param name="localUserResolver">Local user resolver.</param>
		/// <param name="serverTimeOffsetHelper">Helper that manages operations involving dates and time offsets.</param>
		/// <param name="counterBundle">Counter bundle with the performance counters of this session.</param>
		/// <param name="messageLengthLimitManager">Message length limit manager.</param>
		/// <param name="inboundMessageFormatter">Formatter instance for inbound messages.</param>
		/// <param name="outboundMessageFormatter">Formatter instance for outbound messages.</param>
		/// <param name="messagereceiptProvider">Provider that notifies a consumer of message receipts.</param>
		/// <param name="groupMetadataBuilder">Builder that constructs group metadata.</param>
		/// <param name="groupId">ID of the local group.</param>
		/// <param name="asyncOperationBuffer">Buffer that invokes message send operations asynchronously.</param>
		/// <param name="sendMessageAsyncOperationFactory">Factory that creates message send operation instances.</param>
		/// <param name="messageOrderingIdProvider">Message ordering ID provider.</param>
		/// <param name="environmentName">Environment name.</param>
		public GroupSession(
			IWrappedChatRoomSession chatRoomSession,
			IDependencyResolver<string> localUserResolver,
			IServerTimeOffsetHelper serverTimeOffsetHelper,
			PerformanceCounterBundle counterBundle,
			IMessageLengthLimitManager messageLengthLimitManager,
			IMessageFormatter<WrappedChatMessage, MessageData> inboundMessageFormatter,
			IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage> outboundMessageFormatter,
			IEventReceivalProvider<ReceivedMessageEventData> messagereceiptProvider,
			IGroupMetadataBuilder groupMetadataBuilder,
			string groupId,
			ISimpleAsyncOperationBuffer asyncOperationBuffer,
			ISendMessageAsyncOperationFactory sendMessageAsyncOperationFactory,
			IOrderingIdProvider messageOrderingIdProvider,
			string environmentName)
		{
			// Validate parameters.
			AssertionHelper.NotNull(chatRoomSession, "chatRoomSession");
			AssertionHelper.NotNull(localUserResolver, "localUserResolver");
			AssertionHelper.NotNull(serverTimeOffsetHelper, "serverTimeOffsetHelper");
			AssertionHelper.NotNull(counterBundle, "counterBundle");
			AssertionHelper.NotNull(messageLengthLimitManager, "messageLengthLimitManager");
			AssertionHelper.NotNull(inboundMessageFormatter, "inboundMessageFormatter");
			AssertionHelper.NotNull(outboundMessageFormatter, "outboundMessageFormatter");
			AssertionHelper.NotNull(messagereceiptProvider, "messagereceiptProvider");
			AssertionHelper.NotNull(groupMetadataBuilder, "groupMetadataBuilder");
			AssertionHelper.NotNull(groupId, "groupId");
			AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
			AssertionHelper.NotNull(sendMessageAsyncOperationFactory, "sendMessageAsyncOperationFactory");
			AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");

			// Update state.
			this.serverTimeOffsetHelper = serverTimeOffsetHelper;
			this.chatRoomSession = chatRoomSession;
			this.localUserResolver = localUserResolver;
			// The normalized ID is stored and used in every message, exception and event from this
			// instance, not the caller's original string.
			this.groupId = ChatIdHelper.NormalizeAndValidate(groupId, ChatType.Group);
			this.counterBundle = counterBundle;
			this.messagereceiptProvider = messagereceiptProvider;
			this.groupMetadataBuilder = groupMetadataBuilder;
			this.asyncOperationBuffer = asyncOperationBuffer;
			this.sendMessageAsyncOperationFactory = sendMessageAsyncOperationFactory;
			this.messageOrderingIdProvider = messageOrderingIdProvider;
			this.environmentName = environmentName;
			this.messageLengthLimitManager = messageLengthLimitManager;
			this.inboundMessageFormatter = inboundMessageFormatter;
			this.outboundMessageFormatter = outboundMessageFormatter;

			// Create the state machine.
			this.stateMachine = StateMachineFactory.CreateStateMachine();

			// Register for event notifications.
			this.RegisterEventHandlers();
		}

		/// <summary>
		/// Raised when a message is received in this group.
		/// </summary>
		public event EventHandler<MessageReceivedEventArgs> MessageReceived;

		/// <summary>
		/// Raised when group properties are changed.
		/// </summary>
		public event EventHandler<GroupPropertiesChangedEventArgs> GroupPropertiesChanged;

		/// <summary>
		/// Raised when group participants joins or leave the group.
		/// </summary>
		/// <remarks>
		/// Does not include the local user.
		/// </remarks>
		public event EventHandler<GroupParticipantChangedEventArgs> GroupParticipantsChanged;

		/// <summary>
		/// Raised when the privilege level of a participant in the group is changed.
		/// </summary>
		/// <remarks>
		/// Will include privileges for the local user.
		/// </remarks>
		public event EventHandler<GroupParticipantPrivilegeChangedEventArgs> GroupParticipantPrivilegeChanged;

		/// <summary>
		/// Raised when the global group session was kicked.
		/// </summary>
		public event EventHandler<GroupKickedEventArgs> GroupSessionKicked;

		/// <summary>
		/// Disposes.
		/// </summary>
		public void Dispose()
		{
			// Stop if already disposed.
			// If another thread interferes, we may not be able to do anything in this event - e.g. the session may have been already left.
			if (!this.stateMachine.Transition(GroupSessionState.Disposed))
			{
				// Transition returns false from Disposed and from any state with no Disposed edge.
				// Handlers are therefore unregistered at most once. Because the transition runs
				// before unregistering, OnStateChanged still sees this final change.
				return;
			}

			// Unregister event handlers.
			this.UnregisterEventHandlers();
		}

		/// <summary>
		/// Joins this chat group.
		/// </summary>
		/// <returns>An awaitable task that is resolved with an instance of <see cref="JoinGroupResult"/> describing the result of the operation.</returns>
		public async Task<JoinGroupResult> JoinAsync()
		{
			// Assert not disposed.
			this.AssertNotDisposed("Cannot join group as group session has been disposed.");

			// Transit to the joining state.
			if (!this.stateMachine.Transition(GroupSessionState.Joining))
			{
				// This throws from every state except Idle, including Left and Joining. A second
				// concurrent JoinAsync call fails here rather than issuing a second server join.
				throw new InvalidOperationException("Cannot join group with ID '" + this.groupId + "' as it has already been joined.");
			}

			// Join the group.
			try
			{
				// The state stays Joining while this awaits. SendMessageAsync and
				// GetChatHistoryAsync reject calls until the Joined transition below has run.
				await this.chatRoomSession.JoinAsync(ChatIdHelper.CreateNormalizedUri(this.groupId, ChatType.Group));
			}
			catch (WrappedCommandFailedException joinException)
			{
				// Log and transition state.
				this.LogAndTransitionToLeftStateAfterJoinFailure();

				// The specific server error codes map to distinct reasons. Each check throws, so
				// only the first match applies.
				if (joinException.ErrorCode == WrappedGroupChatErrorCode.NoSuchNode)
				{
					throw new GroupJoinException("Failed to join group '" + this.groupId + "' as the group does not exist.", joinException, GroupOperationFailureReason.GroupDoesNotExist);
				}

				if (joinException.ErrorCode == WrappedGroupChatErrorCode.ErrorPermission)
				{
					throw new GroupJoinException("Failed to join group '" + this.groupId + "' as the local user is not a member.", joinException, GroupOperationFailureReason.NotAuthorized);
				}

				if (joinException.ErrorCode == WrappedGroupChatErrorCode.NodeDisabled)
				{
					throw new GroupJoinException("Failed to join group '" + this.groupId + "' as the group is disabled.", joinException, GroupOperationFailureReason.GroupDisabled);
				}

				// This check matches the exception text exactly with an ordinal comparison,
				// because the server gives no separate code for this case. If the text differs in
				// wording or case, the failure falls through to the busy check and then to Other.
				if (String.Equals(joinException.Message, "Failed to join channel", StringComparison.Ordinal))
				{
					throw new GroupJoinException("Failed to join group '" + this.groupId + "' because the user is not a member or the group does not exist.", joinException, GroupOperationFailureReason.UserUnauthorizedOrGroupDoesNotExist);
				}

				// Busy detection runs after the specific codes and the text match, so a busy
				// response carrying one of those codes is reported under that code.
				if (GroupChatErrorHelper.IsServerBusyException(joinException))
				{
					throw new GroupJoinException("Failed to join group '" + this.groupId + "' as the server is busy. See the inner exception for details.", joinException, GroupOperationFailureReason.ServerBusy);
				}

				// Anything unmatched is reported as Other with the original exception kept as the
				// inner exception.
				throw new GroupJoinException("Failed to join group '" + this.groupId + "'. See the inner exception for details.", joinException, GroupOperationFailureReason.Unknown);
			}
			catch (WrappedRealTimeException joinException)
			{
				// Log and transition state.
				this.LogAndTransitionToLeftStateAfterJoinFailure();

				// This exception type is thrown if the local user's SIP endpoint is blocked by the contact list server.
				throw new GroupJoinException("Failed to join group '" + this.groupId + "'. See the inner exception for details.", joinException, GroupOperationFailureReason.Unknown);
			}
			catch (WrappedChatServerConnectionException serverConnectionException)
			{
				// Log and transition state.
				this.LogAndTransitionToLeftStateAfterJoinFailure();

				// This exception type can be thrown if the wrapped server has died - that is all we can infer from this exception, it's a shame it was difficult to wrap!
				throw new InvalidOperationException("Cannot join group with ID '" + this.groupId + "' as a connection to the server is not established. See the inner exception for details.", serverConnectionException);
			}

			// Log success.
			Logger.Verbose("Handling successful completion of joining of group '{0}' by transitioning to joined state and building user metadata.", this.groupId);

			// Transit to the joined state.
			this.stateMachine.Transition(GroupSessionState.Joined);

			// Initialize metadata.
			IEnumerable<IGroupMetadata> groupMetadata = this.groupMetadataBuilder.GetGroupMetadata(this.chatRoomSession, this.environmentName);

			// Initialize participant IDs - normalize becaue lync URIs can use different case in different contexts!
			List<GroupParticipant> groupParticipants = this.chatRoomSession.Participants.Select(ConvertToGroupParticipant).ToList();

			// Ensure the local user is in the list.
			string localUserId = this.localUserResolver.Dependency;
			// Both sides are compared ordinally. This works only because ConvertToGroupParticipant
			// normalizes participant IDs and the resolver is expected to supply the local ID in
			// the same normalized form. Without that, a case difference would add the local user a
			// second time.
			if (!groupParticipants.Any(user => user.UserId.Equals(localUserId, StringComparison.Ordinal)))
			{
				// Force inclusion of the local user.
				groupParticipants.Add(new GroupParticipant(localUserId, isManager: false, isPresenter: false, userMetadata: Enumerable.Empty<IUserMetadata>()));

				// Log success.
				Logger.Verbose("Completing group join of group '{0}' by constructing join group result with '{1}' users - including forced inclusion of local user, and metadata '{2}'.", this.groupId, groupParticipants.Count, String.Join(",", groupMetadata));
			}
			else
			{
				// Log success.
				Logger.Verbose("Completing group join of group '{0}' by constructing join group result with '{1}' users, and metadata '{2}'.", this.groupId, groupParticipants.Count, String.Join(",", groupMetadata));
			}

			// Aliases are not resolved for persistent chat, so no aliases task is supplied.
			return new JoinGroupResult(groupParticipants, groupMetadata, groupAliasesDiscoveryTask: null);
		}

		/// <summary>
		/// Leaves this chat group.
		/// </summary>
		/// <returns>An awaitable task that is resolved once the operation is complete.</returns>
		public async Task LeaveAsync()
		{
			// Assert not disposed.
			this.AssertNotDisposed("Cannot leave group as group session has been disposed.");

			// Transit to the leaving state.
			if (!this.stateMachine.Transition(GroupSessionState.Leaving))
			{
				// Leaving is only reachable from Joined. Calls made while joining, already leaving
				// or after leaving all throw here.
				throw new InvalidOperationException("Cannot not leave group with ID '" + this.groupId + "' as the group is not joined.");
			}

			// Leave the group.
			try
			{
				await this.chatRoomSession.LeaveAsync();
			}
			catch (WrappedCommandFailedException leaveException)
			{
				// Transit back to joined state.
				this.stateMachine.Transition(GroupSessionState.Joined);

				if (GroupChatErrorHelper.IsServerBusyException(leaveException))
				{
					throw new GroupLeaveException("Failed to leave group '" + this.groupId + "' as the server is busy. See the inner exception for details.", leaveException, GroupOperationFailureReason.ServerBusy);
				}

				throw new GroupLeaveException("Failed to leave group '" + this.groupId + "' as the server failed to process the command. See the inner exception for details.", leaveException, GroupOperationFailureReason.Unknown);
			}
			catch (WrappedRealTimeException leaveException)
			{
				// Transit back to joined state.
				this.stateMachine.Transition(GroupSessionState.Joined);

				throw new GroupLeaveException("Failed to leave group '" + this.groupId + "'. See the inner exception for details.", leaveException, GroupOperationFailureReason.Unknown);
			}
			catch (WrappedChatServerConnectionException serverConnectionException)
			{
				// Transit back to joined state.
				this.stateMachine.Transition(GroupSessionState.Joined);

				// This exception type can be thrown if the wrapped server has died - that is all we can infer from this exception, it's a shame it was difficult to wrap!
				throw new InvalidOperationException("Failed to leave group '" + this.groupId + "' as a connection to the server is not established. See the inner exception for details.", serverConnectionException);
			}
			catch (WrappedChatRoomSessionStateException wrappedChatRoomSessionStateException)
			{
				// Transit back to joined state.
				this.stateMachine.Transition(GroupSessionState.Joined);
				// The state is restored to Joined even though the room session reported a state
				// problem. Later calls may therefore fail again at the room session.
				throw new InvalidOperationException("Failed to leave group '" + this.groupId + "' in the current state. See the inner exception for details.", wrappedChatRoomSessionStateException);
			}
			catch (InvalidOperationException invalidOperationException)
			{
				// Transit back to joined state.
				this.stateMachine.Transition(GroupSessionState.Joined);
				// This catch comes after the more specific ones. Each path restores Joined before
				// rethrowing, so no failure leaves the session stuck in Leaving.
				throw new InvalidOperationException("Failed to leave group '" + this.groupId + "' in the current state. See the inner exception for details.", invalidOperationException);
			}

			// Transit to the leave state.
			this.stateMachine.Transition(GroupSessionState.Left);
		}
		
		/// <summary>
		/// Sends a message to participants in this group.
		/// </summary>
		/// <param name="message">Message to send.</param>
		/// <param name="metadata">Metadata for this message.</param>
		/// <returns>An awaitable task that is resolved once the message is sent.</returns>
		public async Task<IMessage> SendMessageAsync(IMessageContent message, IEnumerable<IMessageMetadata> metadata)
		{
			// Validate parameters.
			AssertionHelper.NotNull(message, "message");
			AssertionHelper.NotNull(metadata, "metadata");

			// Assert not disposed.
			this.AssertNotDisposed("Cannot send message as this instance has been disposed.");

			// Check state.
			if (this.stateMachine.State != GroupSessionState.Joined)
			{
				// Only Joined is accepted. Sends during Joining or Leaving are rejected, not
				// queued.
				throw new InvalidOperationException("Could not send a message to chat with ID '" + this.groupId + "' as the group is not joined.");
			}

			// Format for sending.
			IWrappedFormattedOutboundChatMessage formattedOutboundMessage = this.outboundMessageFormatter.Format(new MessageData(message, metadata));

			// Verify the formatted message.
			if (formattedOutboundMessage.MessageContent == null)
			{
				// A formatter may produce no content, for example when a message has nothing it
				// can render. That is an argument error, not a send failure.
				throw new ArgumentException("Could not send a message to chat with ID '" + this.groupId + "' as the message has no readable content.", "message");
			}

			// Verify the message length.
			if (formattedOutboundMessage.StoryTitle == null)
			{
				// The limit applies to the formatted content, not to the caller's text. For
				// example, with a limit of 100, formatted content of 101 characters throws even if
				// the original text was shorter.
				if (formattedOutboundMessage.MessageContent.Length > this.messageLengthLimitManager.GetMaxMessageLength(ChatType.Group).MaxUnformattedLength)
				{
					throw new MessageSendException("The message content exceeds the allowed message length.", null, MessageSendFailureReason.MessageTooLong);
				}
			}
			else
			{
				// A story title switches the check to the story limits. The body is measured
				// against the story length limit and the title against its own limit, each of
				// which can fail independently.
				if (formattedOutboundMessage.MessageContent.Length > this.messageLengthLimitManager.GetMaxStoryLength(ChatType.Group).MaxUnformattedLength)
				{
					throw new MessageSendException("The story content exceeds the allowed message length.", null, MessageSendFailureReason.StoryContentTooLong);
				}
				// The title limit is compared directly as a number, unlike the body limits, which
				// are read from MaxUnformattedLength.
				if (formattedOutboundMessage.StoryTitle.Length > this.messageLengthLimitManager.GetMaxStoryTitleLength(ChatType.Group))
				{
					throw new MessageSendException("The story title exceeds the allowed message length.", null, MessageSendFailureReason.StoryTitleTooLong);
				}
			}

			// Determine how long to wait.
			TimeSpan timeout = TimeSpan.FromSeconds(30);

			// Crate a send operation asynchronously and enqueue it.
			IAsyncOperation<IMessage> sendMessageAsyncOperation = this.sendMessageAsyncOperationFactory.CreateOperation(this.chatRoomSession, formattedOutboundMessage, timeout, this.localUserResolver.Dependency, this.messagereceiptProvider);

			// Increase the messages sent counter.
			this.counterBundle.GroupMessagesSentCounter.Increment(1);

			// Enqueue it and wait.
			try
			{
				// Log.
				Logger.Verbose("Performing sending of message '{0}' to group '{1}' by enqueuing message send operation with formatted content of length '{2}' and timeout '{3}'.", message, this.groupId, formattedOutboundMessage.MessageContent.Length, timeout);
				
				// Enqueue operation.
				await this.asyncOperationBuffer.EnqueueAsync(sendMessageAsyncOperation);
			}
			catch (TaskCanceledException cancelledException)
			{
				// Although we cannot infer the cancellation reason, this task cancellation will usually be the result of a disposal.
				throw new InvalidOperationException("Could not send message as the operation was cancelled. See the inner exception for details.", cancelledException);
			}

			// Return the result.
			return sendMessageAsyncOperation.Promise.Result;
		}

		/// <summary>
		/// Gets the specified number of lines from the chat history.
		/// </summary>
		/// <param name="lines">Number of lines to return.</param>
		/// <returns>An awaitable task that is resolved with the requested number of messages.</returns>
		public async Task<IEnumerable<IMessage>> GetChatHistoryAsync(int lines)
		{
			// Assert not disposed.
			this.AssertNotDisposed("Cannot get recent chat history as group session has been disposed.");
			// At least one line must be requested. Zero or negative values fail here before the
			// state check.
			AssertionHelper.InRange(1, Int32.MaxValue, lines, "lines");

			// Check state.
			if (this.stateMachine.State != GroupSessionState.Joined)
			{
				// History is only fetched while Joined. During joining or leaving the call fails
				// instead of waiting.
				throw new InvalidOperationException("Could not get recent chat history for chat with ID '" + this.groupId + "'. Group session is not in the Joined state.'");
			}

			// No state transition happens in these catches, because a failed history fetch leaves
			// the join unchanged.
			try
			{
				// Get the last N messages.
				var chatHistory = await this.chatRoomSession.GetChatHistoryAsync(lines);

				// Log.
				Logger.Verbose("Handling successful retrieval of chat history for group '{0}' by building history messages for '{1}' results.", this.groupId, chatHistory.Count);

				// Parse and return.
				return chatHistory.Select(this.ConvertHistoryMessage).ToList();
			}
			catch (WrappedCommandFailedException commandFailedException)
			{
				if (GroupChatErrorHelper.IsServerBusyException(commandFailedException))
				{
					throw new GetChatHistoryException("Failed to retrieve chat history for group '" + this.groupId + "' as the server is busy. See the inner exception for details.", commandFailedException, GetChatHistoryFailureReason.ServerBusy);
				}

				throw new GetChatHistoryException("Failed to retrieve chat history for group '" + this.groupId + "' as the server failed to process the command. See the inner exception for details.", commandFailedException, GetChatHistoryFailureReason.Unknown);
			}
			catch (WrappedChatServerConnectionException serverConnectionException)
			{
				// This exception type can be thrown if the wrapped server has died - that is all we can infer from this exception, it's a shame it was difficult to wrap!
				throw new InvalidOperationException("Failed to retrieve chat history for group '" + this.groupId + "' as a connection to the server is not established. See the inner exception for details.", serverConnectionException);
			}
			catch (WrappedRealTimeException realTimeException)
			{
				// Real-time failures are reported as Unknown, not Other, so callers can tell them
				// apart from command failures.
				throw new GetChatHistoryException("Failed to retrieve chat history for group '" + this.groupId + "' as the server failed to process the command. See the inner exception for details.", realTimeException, GetChatHistoryFailureReason.Unknown);
			}
			catch (WrappedChatRoomSessionStateException wrappedChatRoomSessionStateException)
			{
				// The room session can report a state error even when this instance believed it
				// was joined, for example after a termination that has not yet been processed.
				throw new InvalidOperationException("Failed to retrieve chat history for group '" + this.groupId + "' as the group is not joined. See the inner exception for details.", wrappedChatRoomSessionStateException);
			}
		}

		/// <summary>
		/// Converts the specified <see cref="WrappedChatRoomParticipant"/> to a <see cref="GroupParticipant"/> instance.
		/// </summary>
		/// <param name="chatRoomParticipant">Chat room participant instance to convert.</param>
		/// <returns>Result conversion.</returns>
		private static GroupParticipant ConvertToGroupParticipant(WrappedChatRoomParticipant chatRoomParticipant)
		{
			// Validate paramaters.
			AssertionHelper.NotNull(chatRoomParticipant, "chatRoomParticipant");

			// Convert.
			string normalizedParticipantId = ChatIdHelper.NormalizeAndValidate(chatRoomParticipant.SipUri.AbsoluteUri, ChatType.Private);
			// Participant IDs are normalized the same way as sender IDs, so ordinal comparisons
			// with the local user ID hold. The display name is the only metadata attached.
			return new GroupParticipant(normalizedParticipantId, chatRoomParticipant.IsManager, chatRoomParticipant.IsPresenter, EnumerableUtilities.ToEnumerable(new DisplayNameMetadata(chatRoomParticipant.Name)));
		}

		/// <summary>
		/// Logs the fact that joining the group failed and immediately transitions to the left state.
		/// </summary>
		private void LogAndTransitionToLeftStateAfterJoinFailure()
		{
			Logger.Verbose("Handling failure to join group '{0}' by immediately transitioning to left state.", this.groupId);
			// Joining to Left never passes through Joined, so OnStateChanged logs it with no
			// counter change. The join and leave counters stay balanced after a failed join.
			this.stateMachine.Transition(GroupSessionState.Left);
		}

		/// <summary>
		/// Converts the specified chat room history result to a message instance.
		/// </summary>
		/// <param name="chatMessage">History result to convert.</param>
		/// <returns>Resulting instance of <see cref="Message"/>.</returns>
		private IMessage ConvertHistoryMessage(WrappedChatMessage chatMessage)
		{
			// Validate parameters.
			AssertionHelper.NotNull(chatMessage, "chatMessage");

			// Get timestamp.
			DateTimeOffset timestamp = this.serverTimeOffsetHelper.ConvertGroupChatServerToLocalTime(chatMessage.Timestamp);

			// Format the message.
			MessageData formattedMessageData = this.inboundMessageFormatter.Format(chatMessage);

			// Return the new instance.
			return new Message(new PersistentGroupMessageId(chatMessage.MessageId, messageOrderingIdProvider.GetNextOrderingId(), new DateTimeOffset(chatMessage.Timestamp)), ChatIdHelper.NormalizeAndValidate(chatMessage.SenderId.AbsoluteUri, ChatType.Private), formattedMessageData.MessageContent, timestamp, formattedMessageData.Metadata);
		}

		/// <summary>
		/// Registers for event notifications.
		/// </summary>
		private void RegisterEventHandlers()
		{
			// Subscribing in the constructor, before any transition, makes the first Joined
			// transition update the counters. Room events are handled in every state until
			// disposal, including while joining and after leaving.
			this.stateMachine.StateChanged += this.OnStateChanged;
			this.chatRoomSession.ChatMessageReceived += this.OnChatMessageReceived;
			this.chatRoomSession.ChatRoomPropertiesChanged += this.OnChatRoomPropertiesChanged;
			this.chatRoomSession.ParticipantAttendanceChanged += this.OnParticipantAttendanceChanged;
			this.chatRoomSession.ParticipantPrivilegeChanged += this.OnParticipantPrivilegeChanged;
			this.chatRoomSession.ChatRoomSessionStateChanged += this.OnChatRoomSessionStateChanged;
		}

		/// <summary>
		/// Unregisters from event notifications.
		/// </summary>
		private void UnregisterEventHandlers()
		{
			// The state machine handler is removed after the Disposed transition in Dispose. That
			// final transition has already updated the counters by the time this runs.
			this.stateMachine.StateChanged -= this.OnStateChanged;
			this.chatRoomSession.ChatMessageReceived -= this.OnChatMessageReceived;
			this.chatRoomSession.ChatRoomPropertiesChanged -= this.OnChatRoomPropertiesChanged;
			this.chatRoomSession.ParticipantAttendanceChanged -= this.OnParticipantAttendanceChanged;
			this.chatRoomSession.ParticipantPrivilegeChanged -= this.OnParticipantPrivilegeChanged;
			this.chatRoomSession.ChatRoomSessionStateChanged -= this.OnChatRoomSessionStateChanged;
		}

		/// <summary>
		/// Invoked when the state in the state machine changes.
		/// </summary>
		/// <param name="sender">Sender of the event - this will be the state machine reference.</param>
		/// <param name="stateChangedEventArgs">Instance of <see cref="StateChangedEventArgs{TState}"/> describing the change in state.</param>
		private void OnStateChanged(object sender, StateChangedEventArgs<GroupSessionState> stateChangedEventArgs)
		{
			// Obtain state.
			GroupSessionState previousState = stateChangedEventArgs.PreviousState;
			GroupSessionState newState = stateChangedEventArgs.NewState;

			// Handle join or leave state change.
			if (newState == GroupSessionState.Joined)
			{
				// Log.
				Logger.Verbose("Handling group session state change for group '{0}' from '{1}' to '{2}' by incrementing group join counters.", this.groupId, previousState, newState);

				// Increment counter.
				this.counterBundle.LocalGroupJoinsCounter.Increment(1);
				// JoinedGroupsCounter goes up on every entry into Joined and down on every exit,
				// including exits to Leaving, Left and Disposed. For example, a failed leave runs
				// Joined to Leaving and back to Joined: it decrements and then increments, netting
				// zero, while adding one to both the leave counter and the join counter.
				this.counterBundle.JoinedGroupsCounter.Increment(1);
			}
			else if (previousState == GroupSessionState.Joined)
			{
				// Log.
				Logger.Verbose("Handling group session state change for group '{0}' from '{1}' to '{2}' by incrementing group leave counter and decrementing joined groups counter.", this.groupId, previousState, newState);

				// Increment counter.
				this.counterBundle.LocalGroupLeavesCounter.Increment(1);
				// Disposing while joined also exits Joined, so disposal decrements the joined
				// groups count once.
				this.counterBundle.JoinedGroupsCounter.Decrement(1);
			}
			else
			{
				// Log.
				Logger.Verbose("Handling group session state change for group '{0}' from '{1}' to '{2}' by taking no action as the transition does not represent a join or leave.", this.groupId, previousState, newState);
			}
		}

		/// <summary>
		/// Invoked when chat message is received.
		/// </summary>
		/// <param name="sender">Sender of the event - generally an instance of <see cref="IWrappedChatRoom"/>.</param>
		/// <param name="chatMessageReceivedEventArgs">Instance of <see cref="WrappedChatMessageReceivedEventArgs "/> describing the chat message received.</param>
		private void OnChatMessageReceived(object sender, WrappedChatMessageReceivedEventArgs chatMessageReceivedEventArgs)
		{
			// Log.
			Logger.Verbose("Handling receipt of message in group '{0}' from sender '{1}' with content length '{2}'.", this.groupId, chatMessageReceivedEventArgs.Message.SenderId, chatMessageReceivedEventArgs.Message.MessageContent.Length);

			// Format inbound message.
			MessageData formattedMessageData = this.inboundMessageFormatter.Format(chatMessageReceivedEventArgs.Message);

			// Get the time on the message.
			DateTime sentUtcTime = chatMessageReceivedEventArgs.Message.Timestamp;
			// The message ID is read alongside the UTC send time, which is wrapped as given. The
			// converted local timestamp is only used as the displayed message time.
			long messageId = chatMessageReceivedEventArgs.Message.MessageId;

			// Obtain the timestamp.
			DateTimeOffset timestampInLocalTimeZone = this.serverTimeOffsetHelper.ConvertGroupChatServerToLocalTime(chatMessageReceivedEventArgs.Message.Timestamp);

			// Build the server's sent time as a UTC time.
			DateTimeOffset sentTime = new DateTimeOffset(sentUtcTime);

			// Build the message ID - check whether it is for a persistent or non-persistent message.
			IMessageId convertedMessageId;
			// A message ID of zero marks a message the server did not persist. It gets an ID with
			// no server part. Any other value is kept as the persistent server ID. Both kinds draw
			// a fresh ordering ID, so the order follows the sequence of receipt on this instance
			// and not the server timestamp.
			if (messageId == 0)
			{
				convertedMessageId = new NonPersistentGroupMessageId(this.messageOrderingIdProvider.GetNextOrderingId(), sentTime);
			}
			else
			{
				// The ordering ID comes from the shared provider and advances on every call.
				// Received messages and history messages therefore interleave in the order they
				// were converted.
				convertedMessageId = new PersistentGroupMessageId(messageId, this.messageOrderingIdProvider.GetNextOrderingId(), sentTime);
			}

			// Form a facade group message.
			Message message = new Message(convertedMessageId, ChatIdHelper.NormalizeAndValidate(chatMessageReceivedEventArgs.Message.SenderId.AbsoluteUri, ChatType.Private), formattedMessageData.MessageContent, timestampInLocalTimeZone, formattedMessageData.Metadata);

			// Increment counter.
			this.counterBundle.GroupMessagesReceivedCounter.Increment(1);

			// Log.
			Logger.Verbose("Notifying pending message send operations of message receipt in group '{0}' with parsed message '{1}'.", this.groupId, message);

			// Notify any pending operations.
			ReceivedMessageEventData receivedMessageEventData = new ReceivedMessageEventData(this.groupId, message, chatMessageReceivedEventArgs.Message.MessageContent);
			// The send operation created in SendMessageAsync is handed this same provider, so a
			// pending send can claim the echo of its own message here. When it returns true the
			// message is treated as delivered to that operation and MessageReceived is not raised,
			// which keeps the local user's own sends from being reported twice.
			bool streamConsumedMessage = this.messagereceiptProvider.NotifyEventReceived(receivedMessageEventData);

			// Forward to client if message was not consumed by a send operation.
			if (!streamConsumedMessage)
			{
				// Log.
				Logger.Verbose("Raising message received event in group '{0}' for message '{1}' as message was not consumed by a pending send operation.", this.groupId, message);

				// Forward the message to subscribers.
				EventUtilities.SafeRaise(this, ref this.MessageReceived, new MessageReceivedEventArgs(this.groupId, message));
			}
			else
			{
				// Log.
				Logger.Verbose("Skipping raising of message received event in group '{0}' for message '{1}' as message was consumed by a pending send operation.", this.groupId, message);
			}
		}
		
		/// <summary>
		/// Invoked when the chat room properties are changed.
		/// </summary>
		/// <param name="sender">Sender of the event - generally an instance of <see cref="IWrappedChatRoom"/>.</param>
		/// <param name="chatRoomPropertiesChangedEventArgs">Instance of <see cref="WrappedChatRoomPropertiesChangedEventArgs"/> encapsulating a collection of properties that have changed.</param>
		private void OnChatRoomPropertiesChanged(object sender, WrappedChatRoomPropertiesChangedEventArgs chatRoomPropertiesChangedEventArgs)
		{
			// Log.
			Logger.Verbose("Handling properties changed event in group '{0}' with '{1}' property changes by extracting metadata.", this.groupId, chatRoomPropertiesChangedEventArgs.NewChatRoomProperties.Count);

			// Get group metadata.
			IEnumerable<IGroupMetadata> groupMetadata = this.groupMetadataBuilder.GetGroupMetadata(this.groupId, chatRoomPropertiesChangedEventArgs.NewChatRoomProperties);

			// Exit if there is no group metadata.
			if (!groupMetadata.Any())
			{
				// With no resolved metadata the event is not raised and the counter is left
				// unchanged.
				Logger.Verbose("Abandoning handling of properties changed in group '{0}' as the updated properties resolved no metadata changes.", this.groupId);
				return;
			}

			// Increment counter.
			this.counterBundle.GroupMetadataUpdatesCounter.Increment(groupMetadata.Count());

			// Log.
			Logger.Verbose("Raising group properties changed event in group '{0}' with metadata '{1}'.", this.groupId, String.Join(", ", groupMetadata));

			// Raise the properties changed event.
			EventUtilities.SafeRaise(this, ref this.GroupPropertiesChanged, new GroupPropertiesChangedEventArgs(this.groupId, groupMetadata));
		}

		/// <summary>
		/// Invoked when the chat room participant joins or leaves the chat room.
		/// </summary>
		/// <param name="sender">Sender of the event - generally an instance of <see cref="IWrappedChatRoom"/>.</param>
		/// <param name="participantAttendanceChangedEventArgs">Instance of <see cref="WrappedParticipantAttendanceChangedEventArgs"/> encapsulating a collection of attendance changes.</param>
		private void OnParticipantAttendanceChanged(object sender, WrappedParticipantAttendanceChangedEventArgs participantAttendanceChangedEventArgs)
		{
			// Log.
			Logger.Verbose("Handling participant attendance changed event in group '{0}' for user '{1}' by inspecting for the local user.", this.groupId, participantAttendanceChangedEventArgs.ChatRoomParticipant.SipUri.AbsoluteUri);

			// Normalize the ID - Lync can change URI case in different contexts!
			string normalizedUserId = ChatIdHelper.NormalizeAndValidate(participantAttendanceChangedEventArgs.ChatRoomParticipant.SipUri.AbsoluteUri, ChatType.Private);

			// Get the user ID.
			string localUserId = this.localUserResolver.Dependency;

			// Handle events affecting the local user.
			if (normalizedUserId.Equals(localUserId, StringComparison.Ordinal))
			{
				// If this is an auditorium (meaning all participants are not all joined) and the local user is elevated to a presenter status then raise a group participant privilege changed event.
				if (this.chatRoomSession.IsAuditorium)
				{
					// Log.
					Logger.Verbose("Raising a participant privilege changed event for the local user '{0}' in group '{1}' after receiving a participant attendance changed event.", localUserId, this.groupId);

					// Convert the privilege information.
					GroupParticipant groupParticipant = ConvertToGroupParticipant(participantAttendanceChangedEventArgs.ChatRoomParticipant);

					// Raise the group participant privilege changed event.
					EventUtilities.SafeRaise(this, ref this.GroupParticipantPrivilegeChanged, new GroupParticipantPrivilegeChangedEventArgs(this.groupId, groupParticipant));
				}
				// Otherwise ignore as this event occurs for local join/leave but the UCMA client never leaves automatically.
				else
				{
					// Log.
					Logger.Verbose("Ignoring a participant changed event for the local user '{0}' in group '{1}' as it does not affect user privileges.", localUserId, this.groupId);
				}
			}
			else
			{
				// Log.
				Logger.Verbose("Handling a participant attendance change for the remote user '{0}' in group '{1}' by raising participants changed event.", normalizedUserId, this.groupId);

				// Raise the participants changed event.
				EventUtilities.SafeRaise(this, ref this.GroupParticipantsChanged, new GroupParticipantChangedEventArgs(this.groupId, participantAttendanceChangedEventArgs.IsActive, ConvertToGroupParticipant(participantAttendanceChangedEventArgs.ChatRoomParticipant)));

				// Increment the remote join/leave counter.
				if (participantAttendanceChangedEventArgs.IsActive)
				{
					// These counters are only updated for remote users. Local attendance changes
					// never touch them.
					this.counterBundle.RemoteGroupJoinsCounter.Increment(1);
				}
				else
				{
					// A remote user leaving is counted here, after the participants changed event
					// has already been raised.
					this.counterBundle.RemoteGroupLeavesCounter.Increment(1);
				}
			}
		}

		/// <summary>
		/// Invoked when the chat room participant changes their privilege level.
		/// </summary>
		/// <param name="sender">Sender of the event - generally an instance of <see cref="IWrappedChatRoom"/>.</param>
		/// <param name="participantPrivilegeChangedEventArgs">Instance of <see cref="WrappedParticipantPrivilegeChangedEventArgs"/> containing event data.</param>
		private void OnParticipantPrivilegeChanged(object sender, WrappedParticipantPrivilegeChangedEventArgs participantPrivilegeChangedEventArgs)
		{
			// Convert pariticpant.
			GroupParticipant groupParticipant = ConvertToGroupParticipant(participantPrivilegeChangedEventArgs.Participant);

			// Log.
			Logger.Verbose("Handling participant privilege changed event in group '{0}' for user '{1}' by raising privilege changed event with participant '{2}'.", this.groupId, participantPrivilegeChangedEventArgs.Participant.SipUri.AbsoluteUri, groupParticipant);

			// Raise the group participant privilege level changed event.
			EventUtilities.SafeRaise(this, ref this.GroupParticipantPrivilegeChanged, new GroupParticipantPrivilegeChangedEventArgs(this.groupId, groupParticipant));
		}

		/// <summary>
		/// Invoked when the chat room terminates, such as if the server dies.
		/// </summary>
		/// <param name="sender">Sender of the event - generally an instance of <see cref="IWrappedChatRoom"/>.</param>
		/// <param name="chatRoomSessionStateChangedEventArgs">Instance of <see cref="WrappedChatRoomSessionStateChangedEventArgs"/> containing event data.</param>
		private void OnChatRoomSessionStateChanged(object sender, WrappedChatRoomSessionStateChangedEventArgs chatRoomSessionStateChangedEventArgs)
		{
			// Check for termination where we believed it to be joined - as opposed to left because of normal user action.
			if (chatRoomSessionStateChangedEventArgs.ChatRoomSessionState == WrappedChatRoomSessionState.Terminated && this.stateMachine.State == GroupSessionState.Joined)
			{
				// Log.
				Logger.Verbose("Handling underlying group session state change for group '{0}' to '{1}' by raising kick event as the current session state is '{2}'.", this.groupId, chatRoomSessionStateChangedEventArgs.ChatRoomSessionState, this.stateMachine.State);

				// Update state machine.
				this.stateMachine.Transition(GroupSessionState.Left);

				// Raise kick event (counter increment happens in the state change event handler).
				EventUtilities.SafeRaise(this, ref this.GroupSessionKicked, new GroupKickedEventArgs(this.groupId));
			}
			else
			{
				// Ignore.
				Logger.Verbose("Handling underlying group session state change for group '{0}' to '{1}' by taking no action as the transition does not represent a kick since the current session state is '{2}'.", this.groupId, chatRoomSessionStateChangedEventArgs.ChatRoomSessionState, this.stateMachine.State);
			}
		}

		/// <summary>
		/// Asserts that this instance has not been disposed.
		/// </summary>
		/// <param name="message">The message to throw with the <see cref="ObjectDisposedException"/> if the instance has been disposed.</param>
		private void AssertNotDisposed(string message)
		{
			// Validate parameters.
			AssertionHelper.NotNull(message, "message");

			// Assert not disposed.
			if (this.stateMachine.State == GroupSessionState.Disposed)
			{
				// Every public operation except Dispose checks this first, so calls after disposal
				// throw ObjectDisposedException before any state check.
				throw new ObjectDisposedException("Group Session", message);
			}
		}
	}
}
