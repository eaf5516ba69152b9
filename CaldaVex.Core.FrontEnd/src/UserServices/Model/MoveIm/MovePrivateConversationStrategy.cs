/*
 * Moves selected messages from a private conversation into a group conversation. It keeps only the
 * listed messages whose content is MessageContent and packs their generated sections into stories
 * that fit the connector's maximum unformatted group story length. Each story is sent to the group
 * in order, then a moved-notice is posted in the private conversation, and finally the private
 * chat is closed. Each stage starts only after the previous one succeeded. A false send result or
 * a caught exception stops the run and sends error responses addressed to the private conversation
 * id; stories already sent to the group are left as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
using CollaborationConnector = CaldaVex.Core.Collaboration.Connectors.IConnector;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm
{
	internal sealed class MovePrivateConversationStrategy : IMovePrivateConversationStrategy
	{
		private readonly IPersistentResponseManager responseManager;
		private readonly IPersistentResponseGenerator responseGenerator;
		private readonly ISessionModel sessionModel;
		private readonly IMoveConversationMessageGenerator messageGenerator;
		/// <summary>
		/// Only the Connector side of this coupled pair is used, to read the group story length
		/// limit and to measure trial stories.
		/// </summary>
		private readonly ICoupledConnector<IConnector, CollaborationConnector> connector;

		public MovePrivateConversationStrategy(
			ISessionModel sessionModel,
			ICoupledConnector<IConnector, CollaborationConnector> connector,
			IPersistentResponseManager responseManager,
			IPersistentResponseGenerator responseGenerator,
			IMoveConversationMessageGenerator messageGenerator)
		{
			AssertionHelper.NotNull(sessionModel, nameof(sessionModel));
			AssertionHelper.NotNull(connector, nameof(connector));
			AssertionHelper.NotNull(responseManager, nameof(responseManager));
			AssertionHelper.NotNull(responseGenerator, nameof(responseGenerator));
			AssertionHelper.NotNull(messageGenerator, nameof(messageGenerator));

			this.connector = connector;
			this.responseGenerator = responseGenerator;
			this.responseManager = responseManager;
			this.sessionModel = sessionModel;
			this.messageGenerator = messageGenerator;
		}

		/// <summary>
		/// Because the method is async void, callers get control back at the first incomplete await
		/// and cannot observe the result. Outcomes surface only through logs, error responses and
		/// the closed chat.
		/// </summary>
		public async void MovePrivateConversationToGroup(string fromConversationId, string toGroupId, IEnumerable<long> messageIds)
		{
			AssertionHelper.NotNull(fromConversationId, nameof(fromConversationId));
			AssertionHelper.NotNull(toGroupId, nameof(toGroupId));
			AssertionHelper.NotNull(messageIds, nameof(messageIds));
			// Materialised once, so every Contains check in the filter below sees the same fixed
			// list.
			var messageIdCollection = messageIds.ToList();

			// An unknown source conversation ends the run with only a verbose log and no error
			// response.
			if (!this.sessionModel.ConversationMessages.HasModel(fromConversationId))
			{
				Logger.Verbose(
					"Abandoning operation to move messages from private conversation '{0}' to group '{1}' as the private conversation does not exist.",
					fromConversationId,
					toGroupId);
				return;
			}
			
			var privateConversationMessagesModel = this.sessionModel.ConversationMessages.GetModel(fromConversationId);
			// Matches follow the order returned by GetMessages, not the order of messageIds. A
			// duplicated id does not duplicate a message.
			var matchedMessages = privateConversationMessagesModel.GetMessages()
				.Where(message => messageIdCollection.Contains(message.MessageId));
			// Messages whose content is not MessageContent are dropped here, so they are never
			// moved. The query stays lazy and is re-evaluated each time it is enumerated.
			var messages = matchedMessages
				.Where(m => m.Message.Content is MessageContent)
				.Select(m => m.Message);

			// ToList runs the whole splitting and measuring pass now, before anything is sent.
			var storyMessages = GetMovedMessagesAsStories(fromConversationId, toGroupId, messages)
				.ToList();

			var groupConversationMessagesModel = this.sessionModel.ConversationMessages.GetModel(toGroupId);
			// The count is of filtered source messages, not of the stories about to be sent.
			Logger.Verbose(
				"Sending '{0}' matched messages from private conversation '{1}' to group '{2}'.",
				messages.Count(),
				fromConversationId,
				toGroupId);
			try
			{
				// Each send is awaited before the next starts, so the group receives stories in
				// split order. The first failure stops the loop.
				foreach (var storyMessage in storyMessages)
				{
					var storySent = await groupConversationMessagesModel.SendMessageAsync(storyMessage);
					if (!storySent)
					{
						Logger.Error("Could not complete moving of IM as sending messages the group failed. Abandoning operation and sending error response.");
						// The error is addressed to the private conversation id, not the group.
						this.SendErrorResponse(ErrorType.MoveImToGroupFailed, ErrorCode.MoveImToGroupStorySendFailed, fromConversationId);
						return;
					}
				}
			}
			catch (ObjectDisposedException disposed)
			{
				Logger.Error(
					"Could not complete moving of IM as sending the story message to the group failed because the group was disposed. Abandoning operation and sending error response.",
					disposed);
				this.SendErrorResponse(ErrorType.MoveImToGroupFailed, ErrorCode.MoveImToGroupStorySendFailed, fromConversationId);
				return;
			}
			catch (InvalidModelStateException invalidState)
			{
				Logger.Error(
					"Could not complete moving of IM as sending the story message to the group failed because conversation messages model is an invalid state. Abandoning operation and sending error response.",
					invalidState);
				this.SendErrorResponse(ErrorType.MoveImToGroupFailed, ErrorCode.MoveImToGroupStorySendFailed, fromConversationId);
				return;
			}

			Logger.Verbose(
				"Sending notification message to private conversation '{0}' as next step of moving messages to group '{1}'.",
				fromConversationId,
				toGroupId);
			// The notice is sent only after every story reached the group. An empty story list
			// skips straight to this step.
			try
			{
				var messageNotificationContent = new MessageContent(
					this.messageGenerator.GenerateMovedMessageNotification(toGroupId),
					false);
				var notificationSent = await privateConversationMessagesModel.SendMessageAsync(messageNotificationContent);
				if (!notificationSent)
				{
					Logger.Error("Could not complete moving of IM as sending the private message to the other end failed. Abandoning operation and sending error response.");
					this.SendErrorResponse(ErrorType.MoveImToGroupFailed, ErrorCode.MoveImToGroupPrivateMessageSendFailed, fromConversationId);
					return;
				}
			}
			catch (ArgumentNullException ane)
			{
				Logger.Error(
					"Could not complete moving of IM as sending the private message to the other end failed because of an argument exception. Abandoning operation and sending error response.",
					ane);
				this.SendErrorResponse(ErrorType.MoveImToGroupFailed, ErrorCode.MoveImToGroupPrivateMessageSendFailed, fromConversationId);
				return;
			}
			catch (ObjectDisposedException disposed)
			{
				Logger.Error(
					"Could not complete moving of IM as sending the private message to the other end failed because conversation messages model has been disposed. Abandoning operation and sending error response.",
					disposed);
				this.SendErrorResponse(ErrorType.MoveImToGroupFailed, ErrorCode.MoveImToGroupPrivateMessageSendFailed, fromConversationId);
				return;
			}
			catch (InvalidModelStateException invalidState)
			{
				Logger.Error(
					"Could not complete moving of IM as sending the private message to the other end failed because conversation messages model is an invalid state. Abandoning operation and sending error response.",
					invalidState);
				this.SendErrorResponse(ErrorType.MoveImToGroupFailed, ErrorCode.MoveImToGroupPrivateMessageSendFailed, fromConversationId);
				return;
			}

			Logger.Verbose(
				"Handling completion of operation to send IM notification to private conversation by closing private chat '{0}'.",
				fromConversationId);
			// Closing comes last, so the private chat stays open after any earlier failure.
			this.CloseMovedPrivateConversation(fromConversationId, toGroupId);
		}

		/// <summary>
		/// A missing chat state is treated as already closed: it is logged and no error is raised.
		/// </summary>
		private void CloseMovedPrivateConversation(string fromConversationId, string toGroupId)
		{
			AssertionHelper.NotNull(fromConversationId, nameof(fromConversationId));
			AssertionHelper.NotNull(toGroupId, nameof(toGroupId));
			if (!this.sessionModel.PrivateChatStates.HasModel(fromConversationId))
			{
				Logger.Verbose(
					"Abandoning operation to close private chat '{0}' as part of operation to move messages group '{1}' as the private chat does not exist.",
					fromConversationId,
					toGroupId);
				return;
			}

			Logger.Verbose(
				"Issuing request to close private chat '{0}' as final part of operation to move messages to group '{1}'.",
				fromConversationId,
				toGroupId);
			this.sessionModel.PrivateChatStates.CloseChat(fromConversationId);
		}

		private void SendErrorResponse(ErrorType errorType, ErrorCode errorCode, string destination)
		{
			AssertionHelper.NotNull(destination, nameof(destination));
			// The generated responses are materialised, then each one is handed to responseManager
			// as a persistent response.
			var errorResponses = this.responseGenerator.GenerateErrorResponses(errorType, errorCode, destination)
				.ToArray();
			foreach (var errorResponse in errorResponses)
			{
				this.responseManager.SendPersistentResponse(errorResponse);
			}
		}

		/// <summary>
		/// Lazily groups formatted sections into stories. Before committing a section, it measures
		/// a trial story holding the current parts plus that section. Example with a limit of 100
		/// and measured totals: after A the total is 40, so A is kept. After A+B it is 90, so B is
		/// kept. After A+B+C it is 120 and parts exist, so the A+B story is yielded, a new story
		/// starts with C's subject, and C becomes its first part. The final C story is yielded
		/// after the loop.
		/// </summary>
		private IEnumerable<IMessageContent> GetMovedMessagesAsStories(string conversationId, string groupId, IEnumerable<IMessage> messagesToSend)
		{
			AssertionHelper.NotNull(conversationId, nameof(conversationId));
			AssertionHelper.NotNull(groupId, nameof(groupId));
			AssertionHelper.NotNull(messagesToSend, nameof(messagesToSend));

			// The limit is compared with the connector's measured length of a whole trial story,
			// subject included.
			var maximumStoryLength = this.connector.Connector.GetMaxStoryLength(ChatType.Group).MaxUnformattedLength;
			var subject = string.Empty;
			var currentMessageParts = new List<IMessagePart>();
			foreach (var message in messagesToSend)
			{
				var formattedMessage = this.messageGenerator.GenerateMovedMessageSection(message);
				// An empty parts list marks the start of a story, so its subject comes from the
				// story's first message.
				if (currentMessageParts.Count == 0)
				{
					// The first message sets the subject.
					subject = this.messageGenerator.GeneratedMovedMessageSubject(message);
				}

				// Trial story used only for measuring. Concat builds a new list, so
				// currentMessageParts is not changed here.
				var testContent = new StoryContent(
					subject,
					currentMessageParts.Concat(formattedMessage).ToList(),
					false);
				var proposedStoryLength = this.connector.Connector.GetMessageLength(ChatType.Group, testContent);
				// When the parts list is still empty, no story is yielded. So a single message
				// longer than the limit goes into its own story, which is too long.
				if (proposedStoryLength > maximumStoryLength && currentMessageParts.Count > 0)
				{
					Logger.Verbose(
						"Creating a new outbound story of length {0} as the story length will be exceeded for moving conversation from '{1}' to group '{2}'.",
						proposedStoryLength,
						conversationId,
						groupId);
					yield return new StoryContent(
						subject,
						currentMessageParts,
						false);
					// The previous list was handed to the yielded story, so a fresh list is
					// started instead of reusing it.
					currentMessageParts = new List<IMessagePart>();

					// The new story's subject comes from the message that did not fit.
					subject = this.messageGenerator.GeneratedMovedMessageSubject(message);
				}

				currentMessageParts.AddRange(formattedMessage);
			}

			// Empty input yields no stories at all.
			if (currentMessageParts.Count > 0)
			{
				Logger.Verbose(
					"Creating a final outbound story of length {0} for moving conversation from '{1}' to group '{2}'.",
					currentMessageParts.Count,
					conversationId,
					groupId);
				yield return new StoryContent(
					subject,
					currentMessageParts,
					false);
			}
		}
	}
}
