using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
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
	/// <para>
	/// Asynchronous message send operation that, when started, sends the message and waits for receipt of a matching one.
	/// It completes when a match is received.
	/// </para>
	/// <para>
	/// This implementation will wait indefinitely for a match, so a timeout must be used if necessary.
	/// </para>
	/// <para>
	/// The operation ignores any string it has already consumed.
	/// It will only ignore a single consumable string once.
	/// </para>
	/// </summary>
	internal sealed class SendMessageAsyncOperation :
		AbstractTimeoutableAsyncOperation<IMessage>
	{
		/// <summary>
		/// A single operation tracks a single outbound message; it is completed by the first
		/// received message that matches it.
		/// </summary>
		private readonly IWrappedChatRoomSession chatRoomSession;
		private readonly IWrappedFormattedOutboundChatMessage formattedOutboundChatMessage;
		private readonly string localUserId;
		private readonly IEventReceivalProvider<ReceivedMessageEventData> messageReceivalProvider;

		/// <summary>
		/// Initialises a new instance of the <see cref="SendMessageAsyncOperation"/> class.
		/// </summary>
		/// <param name="chatRoomSession">The chat room.</param>
		/// <param name="formattedOutboundChatMessage">The outbound chat message.</param>
		/// <param name="processTimeout">Process timeout.</param>
		/// <param name="localUserId">The ID of the local user.</param>
		/// <param name="messageReceivalProvider">The provider used to observe message receipt.</param>
		public SendMessageAsyncOperation(IWrappedChatRoomSession chatRoomSession, IWrappedFormattedOutboundChatMessage formattedOutboundChatMessage, TimeSpan processTimeout, string localUserId, IEventReceivalProvider<ReceivedMessageEventData> messageReceivalProvider) : base(processTimeout)
		{
			AssertionHelper.NotNull(chatRoomSession, "chatRoomSession");
			AssertionHelper.NotNull(formattedOutboundChatMessage, "formattedOutboundChatMessage");
			AssertionHelper.NotNull(localUserId, "localUserId");
			AssertionHelper.NotNull(messageReceivalProvider, "messageReceivalProvider");

			this.chatRoomSession = chatRoomSession;
			this.formattedOutboundChatMessage = formattedOutboundChatMessage;
			this.localUserId = localUserId;
			this.messageReceivalProvider = messageReceivalProvider;
		}

		/// <summary>
		/// Handles completion (success, failure or abortion) of the asynchronous operation.
		/// </summary>
		protected override void OnComplete()
		{
			base.OnComplete();

			// The handler is removed on every completion path, including timeout, so a finished
			// operation stops inspecting or consuming later messages.
			UnregisterEvents();
		}

		/// <summary>
		/// Processes the asynchronous operation by communicating with the backend.
		/// </summary>
		protected override async void DoProcess()
		{
			Logger.Verbose("Processing asynchronous operation to send message of length '{0}' to group '{1}'.", new object[]
			{
				formattedOutboundChatMessage.MessageContent.Length,
				chatRoomSession.ChatRoomUri?.ToString() ?? "<unknown>"
			});

			// The handler is registered before sending, so an echo that arrives before
			// SendMessageAsync returns is not missed.
			RegisterEvents();

			try
			{
				// A successful send does not complete the operation; it completes only when the
				// echoed message is matched or the timeout fires.
				await chatRoomSession.SendMessageAsync(formattedOutboundChatMessage);
			}
			catch (InvalidOperationException ex)
			{
				CompleteWithException(new InvalidOperationException("Cannot send message in the current state. See the inner exception for details.", ex));
			}
			catch (WrappedChatServerConnectionException ex)
			{
				CompleteWithException(new InvalidOperationException("Cannot sent message as the connection to the chat server is not established. See the inner exception for details.", ex));
			}
			catch (WrappedChatRoomSessionStateException ex)
			{
				CompleteWithException(new InvalidOperationException("Cannot send a message as the group is not joined. See the inner exception for details.", ex));
			}
			catch (WrappedCommandFailedException ex)
			{
				// A user who is not joined is reported as an InvalidOperationException, like the
				// state errors above, not as a MessageSendException.
				if (ex.ErrorCode == WrappedGroupChatErrorCode.UserNotJoined)
				{
					CompleteWithException(new InvalidOperationException("Failed to send the message because the user is not joined to the group. See the inner exception for details.", ex));
					return;
				}

				string detailMessage;
				MessageSendFailureReason messageSendFailureReason;

				switch (ex.ErrorCode)
				{
					case WrappedGroupChatErrorCode.CommandFailed:
						detailMessage = "Failed to send the message as the command failed. See the inner exception for details.";
						messageSendFailureReason = MessageSendFailureReason.Unknown;
						break;
					case WrappedGroupChatErrorCode.ErrorPermission:
						detailMessage = "Failed to send the message because of invalid permissions. See the inner exception for details.";
						messageSendFailureReason = MessageSendFailureReason.NotAuthorized;
						break;
					case WrappedGroupChatErrorCode.MsgNotSupported:
						detailMessage = "Failed to send the message because the operation is not supported. See the inner exception for details.";
						messageSendFailureReason = MessageSendFailureReason.Unknown;
						break;
					case WrappedGroupChatErrorCode.UnknownServerError:
					case WrappedGroupChatErrorCode.ServerError:
						detailMessage = "Failed to send the message because of a server error. See the inner exception for details.";
						messageSendFailureReason = MessageSendFailureReason.Unknown;
						break;
					default:
						detailMessage = "Failed to send the message because of an unknown error. See the inner exception for details.";
						messageSendFailureReason = MessageSendFailureReason.Unknown;
						break;
				}

				// Some service errors aren't exposed by the UCMA API directly, but the ServiceExceptionError flag is set to indicate a particular category or error.
				if (messageSendFailureReason == MessageSendFailureReason.Unknown && GroupChatErrorHelper.IsServerBusyException(ex))
				{
					detailMessage = "Failed to send the message because the server is busy. See the inner exception for details.";
					messageSendFailureReason = MessageSendFailureReason.ServerBusy;
				}

				CompleteWithException(new MessageSendException(detailMessage, ex, messageSendFailureReason));
			}
			catch (WrappedRealTimeException ex)
			{
				CompleteWithException(new MessageSendException("Failed to send the message. See the inner exception for more details.", ex, MessageSendFailureReason.Unknown));
			}
		}

		/// <summary>
		/// Handles receipt of a message.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="consumableEventArgs">Event data.</param>
		private void OnChatMessageReceived(object sender, ConsumableEventArgs<ReceivedMessageEventData> consumableEventArgs)
		{
			ReceivedMessageEventData eventData = consumableEventArgs.EventData;

			Logger.Verbose("Inspecting receipt of message '{0}' in group '{1}' for confirmation of pending send of message of length '{2}' to group '{3}'.", new object[]
			{
				eventData.Message,
				eventData.GroupId,
				formattedOutboundChatMessage.MessageContent.Length,
				chatRoomSession.ChatRoomUri.AbsoluteUri
			});

			// A message that an earlier operation has already consumed must not confirm this one
			// too, otherwise two identical pending sends would both complete on the same echo.
			if (consumableEventArgs.Consumed)
			{
				Logger.Verbose("Ignoring receipt of message '{0}' in group '{1}' for pending message send as the message has already been consumed as a send confirmation.", eventData.Message, eventData.GroupId);
				return;
			}

			// The group ID is compared ordinally against the room URI's AbsoluteUri, so the two
			// must use the same URI form.
			if (!chatRoomSession.ChatRoomUri.AbsoluteUri.Equals(eventData.GroupId, StringComparison.Ordinal))
			{
				Logger.Verbose("Ignoring receipt of message in group '{0}' for pending message send operation as it does not match the target group '{1}'.", eventData.GroupId, chatRoomSession.ChatRoomUri);
				return;
			}

			// Only echoes from the local user count, so an identical message from someone else
			// does not confirm this send.
			if (!localUserId.Equals(eventData.Message.SenderId, StringComparison.Ordinal))
			{
				Logger.Verbose("Ignoring receipt of message in group '{0}' for pending message send operation as the sender '{1}' does not match the local user '{2}'.", eventData.GroupId, eventData.Message.SenderId, localUserId);
				return;
			}

			// For a RTF send the raw content appears to be identical to that of a string sent without formatting.
			if (!formattedOutboundChatMessage.MessageContent.Equals(eventData.RawContent, StringComparison.Ordinal))
			{
				Logger.Verbose("Ignoring receipt of message in group '{0}' for pending message send operation as the received content of length '{1}' does not match the pending content of length '{2}'.", eventData.GroupId, eventData.RawContent.Length, formattedOutboundChatMessage.MessageContent.Length);
				return;
			}

			bool contentIsAlert;

			// A non-null StoryTitle marks a story send, so the echo must carry story content
			// instead of plain message content.
			if (formattedOutboundChatMessage.StoryTitle != null)
			{
				StoryContent storyContent = eventData.Message.Content as StoryContent;

				if (storyContent == null)
				{
					Logger.Verbose("Ignoring receipt of message in group '{0}' for pending story send operation as the received message content '{1}' is not story content.", eventData.GroupId, eventData.Message.Content);
					return;
				}

				contentIsAlert = storyContent.IsAlert;
			}
			else
			{
				MessageContent messageContent = eventData.Message.Content as MessageContent;

				if (messageContent == null)
				{
					Logger.Verbose("Ignoring receipt of message in group '{0}' for pending message send operation as the received message content '{1}' is not message content.", eventData.GroupId, eventData.Message.Content);
					return;
				}

				contentIsAlert = messageContent.IsAlert;
			}

			// Alert and non-alert sends with the same text are kept apart, so each is confirmed
			// only by an echo with a matching alert state.
			if (contentIsAlert != formattedOutboundChatMessage.IsAlert)
			{
				Logger.Verbose("Ignoring receipt of message in group '{0}' for pending message send operation as the alert state '{1}' does not match the pending message alert state '{2}'.", eventData.GroupId, contentIsAlert, formattedOutboundChatMessage.IsAlert);
				return;
			}

			Logger.Verbose("Handling receipt of matching confirmation message in group '{0}' with raw content length '{1}' and alert state '{2}' by completing pending message send operation and marking message as consumed.", chatRoomSession.ChatRoomUri, formattedOutboundChatMessage.MessageContent.Length, formattedOutboundChatMessage.IsAlert);

			// Confirm handling by marking the event data as consumed so repeated handling can be skipped.
			consumableEventArgs.Consumed = true;

			CompleteWithResult(eventData.Message);
		}

		/// <summary>
		/// Registers monitoring of the message-specific session events.
		/// </summary>
		private void RegisterEvents()
		{
			messageReceivalProvider.EventReceived += OnChatMessageReceived;
		}

		/// <summary>
		/// Unregisters monitoring of the message-specific session events.
		/// </summary>
		private void UnregisterEvents()
		{
			messageReceivalProvider.EventReceived -= OnChatMessageReceived;
		}
	}
}
