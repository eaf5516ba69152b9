/*
 * Sends a plain message or a story (a message with a subject) to a channel, and completes when the
 * chat connection reports the outcome. Process validates the message format, the agent and the
 * channel, then translates the API channel URI. It then attaches three chat event handlers and
 * hands the content to the connector, tagged with a fresh request ID. The handlers ignore events
 * whose request ID differs. A matching sent event completes with a Message rebuilt from the event,
 * and a matching sending error completes with an exception chosen from the error description;
 * OnComplete detaches the handlers.
 */
namespace CaldaVex.Core.FrontEnd.Agent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
    using CaldaVex.Core.FrontEnd.Compatibility.Model;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
    using MessageType = CaldaVex.Core.FrontEnd.Compatibility.Model.MessageType;

    /// <summary>
    /// Represents the result of the enqueueing of an asynchronous operation to send a message or story to a channel.
    /// </summary>
    internal sealed class SendMessageAsyncResult : AbstractAgentAsyncResult<Message>
    {
        #region Fields

        /// <summary>
        /// API channel URI given by the caller, used in logs and checks; the connector receives
        /// translatedChannelId instead.
        /// </summary>
        private readonly Uri channelId;
        private readonly Message message;
        private readonly IConnector connector;
        private readonly IChatEventRouter chatEventRouter;
        private readonly IChannelService channelService;
        private readonly IMessageTrimmer messageTrimmer;
        /// <summary>
        /// Copied onto the Message built for a successful send.
        /// </summary>
        private readonly string senderId;

        /// <summary>
        /// Set in Process after the channel checks pass; the connector calls and the send-path log
        /// lines use this form.
        /// </summary>
        private string translatedChannelId;
        /// <summary>
        /// Correlation key generated per Process call; each handler compares event request IDs
        /// against it ordinally, so events for other sends on the shared router are skipped.
        /// </summary>
        private string requestId;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="SendMessageAsyncResult" /> class.
        /// </summary>
        public SendMessageAsyncResult(Uri channelId,
            string senderId,
            Message message,
            IConnector connector,
            IChatEventRouter chatEventRouter,
            IChannelService channelService,
            IAgentStateProvider agentStateProvider,
            IChannelProvider channelProvider,
            IMessageTrimmer messageTrimmer,
            TimeSpan processTimeout,
            AsyncCallback callback,
            object state)
            : base(
                agentStateProvider,
                channelProvider,
                processTimeout,
                callback,
                state)
        {
            this.channelId = channelId;
            this.message = message;
            this.senderId = senderId;
            this.connector = connector;
            this.chatEventRouter = chatEventRouter;
            this.channelService = channelService;
            this.messageTrimmer = messageTrimmer;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected override void OnComplete()
        {
            // Removing a handler that was never added leaves a C# event unchanged, so this also
            // covers completion from an early check in Process, before any handler was attached.
            if (this.chatEventRouter != null)
            {
                this.chatEventRouter.StorySentEventReceived -= this.OnStorySentEventReceived;
                this.chatEventRouter.MessageSentEventReceived -= this.OnMessageSentEventReceived;
                this.chatEventRouter.ErrorEventReceived -= this.OnErrorEventReceived;
            }
        }

        /// <inheritdoc />
        protected override void Process()
        {
            Logger.Verbose("Processing operation to send message to channel '{0}'.", this.channelId);

            var channelIdLogText = $"send message to channel '{this.channelId}'";

            // Checks run in order: format, then agent active, then channel known, then channel
            // active. Each failing check completes the operation itself, so Process only needs to
            // return.
            if (!this.CheckSingleMessageFormatProvided())
            {
                return;
            }

            if (!this.CheckAgentIsActive(channelIdLogText))
            {
                return;
            }

            if (!this.CheckAgentHasChannel(this.channelId, channelIdLogText))
            {
                return;
            }

            if (!this.CheckAgentHasActiveChannel(this.channelId, channelIdLogText))
            {
                return;
            }

            // Translation comes after the channel checks, so only known, active channels reach the
            // connector.
            this.translatedChannelId = this.channelService.TranslateApiChannelUri(this.channelId);

            // Handlers are attached before the connector call, so a response raised during or
            // right after the send is not missed.
            this.chatEventRouter.ErrorEventReceived += this.OnErrorEventReceived;
            this.chatEventRouter.MessageSentEventReceived += this.OnMessageSentEventReceived;
            this.chatEventRouter.StorySentEventReceived += this.OnStorySentEventReceived;

            // IsAlert selects the Alert message type for both messages and stories.
            var messageType = this.message.IsAlert ? MessageType.Alert : MessageType.Message;
            this.requestId = Guid.NewGuid().ToString();

            // A null or empty subject means a plain message, otherwise a story. Because the format
            // check ensures exactly one of Text and MessageParts is null, a null Text here means
            // parts were supplied.
            if (string.IsNullOrEmpty(this.message.Subject))
            {
                if (this.message.Text == null)
                {
                    Logger.Verbose("Sending message with parts to channel '{0}'.", this.translatedChannelId);
                    // The trimmed sequence is what gets sent; if nothing remains, the check below
                    // completes the operation with an ArgumentException.
                    var messageParts = this.messageTrimmer.Trim(this.message.MessageParts);
                    if (!this.CheckNonEmptyMessageProvided(messageParts))
                    {
                        return;
                    }

                    this.connector.SendMessageWithMessageParts(this.translatedChannelId, messageParts, messageType, this.requestId);
                }
                else
                {
                    Logger.Verbose("Sending message to channel '{0}'.", this.translatedChannelId);
                    // Trailing whitespace is dropped before the emptiness check, so "hello  " is
                    // sent as "hello", while "   " becomes "" and is rejected.
                    var messageText = this.message.Text.TrimEnd();
                    if (!this.CheckNonEmptyMessageProvided(messageText))
                    {
                        return;
                    }

                    this.connector.SendMessage(this.translatedChannelId, messageText, messageType, this.requestId);
                }
                
                return;
            }

            // A subject of only spaces, such as "  ", trims to "" and is rejected just below
            // instead of producing an empty story.
            var messageSubject = this.message.Subject.TrimEnd();
            if (messageSubject.Length == 0)
            {
                Logger.Verbose(
                    "Abandoning sending story to channel '{0}' with agent '{1}' as the story subject specifies no content.",
                    this.channelId,
                    this.AgentStateProvider.AgentId);

                // Completions from within Process pass true, as every check here does; the event
                // handlers pass false.
                this.Complete(true, new ArgumentException("The given story subject specifies no content."));
                return;
            }

            // This test treats an empty Text like a missing one and takes the parts path, whereas
            // the message branch above tests only for null.
            if (string.IsNullOrEmpty(this.message.Text))
            {
                Logger.Verbose("Sending story with parts to channel '{0}'.", this.translatedChannelId);
                var messageParts = this.messageTrimmer.Trim(this.message.MessageParts);
                if (!this.CheckNonEmptyMessageProvided(messageParts))
                {
                    return;
                }

                this.connector.SendStoryWithMessageParts(this.translatedChannelId, messageParts, messageSubject, messageType, this.requestId);
            }
            else
            {
                Logger.Verbose("Sending story to channel '{0}'.", this.translatedChannelId);
                var messageText = this.message.Text.TrimEnd();
                if (!this.CheckNonEmptyMessageProvided(messageText))
                {
                    return;
                }

                this.connector.SendStory(this.translatedChannelId, messageText, messageSubject, messageType, this.requestId);
            }
        }

        /// <summary>
        /// Parses Description as an ErrorCode name and maps it to an exception type. For example, a
        /// Description of "MessageTooLong" yields RequestEntityTooLargeException, and any code
        /// without its own case falls to ChannelRequestFailedException. The exception text always
        /// begins "Message sending failed", for stories too.
        /// </summary>
        private static Exception GetException(ErrorEvent errorEvent)
        {
            var exceptionMessage = "Message sending failed with error: \'" + errorEvent.Description + "\'.";

            switch ((ErrorCode)Enum.Parse(typeof(ErrorCode), errorEvent.Description))
            {
                case ErrorCode.TooManySendingRequests:
                    return new RequestThrottledException(exceptionMessage);
                case ErrorCode.StoryContentTooLong:
                case ErrorCode.StorySubjectTooLong:
                case ErrorCode.MessageTooLong:
                    return new RequestEntityTooLargeException(exceptionMessage);
                case ErrorCode.NoPermission:
                    return new SendMessageNotAllowedException(exceptionMessage);
                default:
                    return new ChannelRequestFailedException(exceptionMessage);
            }
        }

        /// <summary>
        /// The XOR passes only when exactly one of Text and MessageParts is null; both set or both
        /// null complete the operation with the same ArgumentException.
        /// </summary>
        private bool CheckSingleMessageFormatProvided()
        {
            if (this.message.Text == null ^ this.message.MessageParts == null)
            {
                return true;
            }

            Logger.Verbose(
                "Abandoning sending message to channel '{0}' with agent '{1}' as the message specifies content in multiple formats.",
                this.channelId,
                this.AgentStateProvider.AgentId);

            this.Complete(true, new ArgumentException("The given message specifies content in multiple formats."));
            return false;
        }

        /// <summary>
        /// Parts overload, used after trimming; an empty sequence completes the operation with an
        /// ArgumentException.
        /// </summary>
        private bool CheckNonEmptyMessageProvided(IEnumerable<IMessagePart> messageParts)
        {
            AssertionHelper.NotNull(messageParts, nameof(messageParts));

            if (messageParts.Any())
            {
                return true;
            }

            Logger.Verbose("Abandoning sending message to channel '{0}' as the message contains no content.", this.channelId);
            this.Complete(true, new ArgumentException("The given message contains no content."));
            return false;
        }

        /// <summary>
        /// Text overload, used after TrimEnd; a zero-length string completes the operation with an
        /// ArgumentException.
        /// </summary>
        private bool CheckNonEmptyMessageProvided(string messageText)
        {
            AssertionHelper.NotNull(messageText, nameof(messageText));

            if (messageText.Length > 0)
            {
                return true;
            }

            Logger.Verbose("Abandoning sending message to channel '{0}' as the message contains no content.", this.channelId);
            this.Complete(true, new ArgumentException("The given message contains no content."));
            return false;
        }

        /// <summary>
        /// Builds the Message returned on success from event data. The chat ID is translated back
        /// to an API URI, and the timestamp is the current UTC time in Unix form when the event
        /// arrives, not the send time. IsAlert and the sender come from this operation.
        /// </summary>
        private Message GetApiMessage(string chatId, IEnumerable<IMessagePart> messageParts, string subject, string messageText)
        {
            return new Message
            {
                IsAlert = this.message.IsAlert,
                ChannelId = this.channelService.TranslateChatConnectionChannelUri(chatId).AbsoluteUri,
                Text = messageText,
                MessageParts = messageParts,
                Subject = subject,
                Timestamp = TimeUtilities.GetUnixTimeFromDateTime(DateTime.UtcNow),
                SenderId = this.senderId
            };
        }

        private void OnMessageSentEventReceived(object sender, ChatEventEventArgs<MessageSentEvent> chatEventEventArgs)
        {
            var messageSentEvent = chatEventEventArgs.ChatEvent;

            // Only an event carrying this operation's request ID completes it; all others are left
            // for other operations.
            if (!string.Equals(this.requestId, messageSentEvent.RequestId, StringComparison.Ordinal))
            {
                return;
            }

            Logger.Verbose("Successfully sent message to channel with ID '{0}'.", this.channelId);

            // A null subject marks the result as a plain message.
            var sentMessage = this.GetApiMessage(
                messageSentEvent.ChatId,
                messageSentEvent.MessageContent.Body,
                null,
                messageSentEvent.Message);

            this.Complete(false, sentMessage);
        }

        private void OnStorySentEventReceived(object sender, ChatEventEventArgs<StorySentEvent> chatEventEventArgs)
        {
            var storySentEvent = chatEventEventArgs.ChatEvent;

            if (!string.Equals(this.requestId, storySentEvent.RequestId, StringComparison.Ordinal))
            {
                return;
            }

            Logger.Verbose("Successfully sent story to channel with ID '{0}'.", this.channelId);

            var messageContent = storySentEvent.MessageContent;
            // The subject is read only when the content is a StoryContent; otherwise the returned
            // story has a null subject.
            var story = this.GetApiMessage(storySentEvent.ChatId, messageContent.Body, (messageContent as StoryContent)?.Subject, storySentEvent.Body);

            this.Complete(false, story);
        }

        private void OnErrorEventReceived(object sender, ChatEventEventArgs<ErrorEvent> chatEventEventArgs)
        {
            var errorEvent = chatEventEventArgs.ChatEvent;

            // An error completes this operation only when its type is a sending failure and its
            // request ID matches. Other errors are ignored, and the operation keeps waiting for
            // another event.
            if (string.Equals(errorEvent.Error, ErrorType.MessageSendingFailed.ToString(), StringComparison.Ordinal) &&
                string.Equals(errorEvent.RequestId, this.requestId, StringComparison.Ordinal))
            {
                var exceptionMessage = "Message sending failed with error: \'" + errorEvent.Description + "\'.";

                Logger.Verbose(
                    "Failed to send message to channel '{0}'; {1}",
                    this.channelId,
                    exceptionMessage);

                this.Complete(false, GetException(errorEvent));
            }
            else if (string.Equals(errorEvent.Error, ErrorType.StorySendingFailed.ToString(), StringComparison.Ordinal) &&
                     string.Equals(errorEvent.RequestId, this.requestId, StringComparison.Ordinal))
            {
                // Only the log wording differs from the message branch; the exception comes from
                // the same GetException mapping.
                var exceptionMessage = "Story sending failed with error: \'" + errorEvent.Description + "\'.";

                Logger.Verbose(
                    "Failed to send message to channel '{0}'; {1}",
                    this.channelId,
                    exceptionMessage);

                this.Complete(false, GetException(errorEvent));
            }
        }

        #endregion
    }
}
