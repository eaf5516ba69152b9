/*
 * Bridges a Next Gen messaging connector to a legacy chat event model. Public calls arrive with
 * legacy types, the outbound formatter converts them into Next Gen content, and the content is
 * passed to the connector. Connector events and send results are converted back by the inbound
 * formatter and surfaced as ChatEvent objects through ChatEventAdded. Most failures are not thrown
 * to callers; each caught exception is logged and turned into an ErrorEvent whose ErrorType and
 * ErrorCode identify the failure. Pending incoming chat requests live in a concurrent dictionary
 * keyed by a locally generated request ID, filled by the incoming chat handler and drained by
 * accept, decline, close or the request going idle.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Throttling;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ChatType = CaldaVex.Core.FrontEnd.Compatibility.Model.ChatType;
using NextGenContracts = CaldaVex.Core.Collaboration.Model;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    /// <summary>
    /// A helper class for handling message operations of a shim connector.
    /// </summary>
    internal sealed class ShimMessagingHelper : IShimMessagingHelper
    {
        /// <summary>
        /// A mapping of chat requests by their request ID.
        /// </summary>
        private readonly ConcurrentDictionary<string, IncomingChatRequestState> incomingChatRequestStateByRequestId;

        /// <summary>
        /// A formatter that formats Next Gen message contents to legacy message contents.
        /// </summary>
        private readonly IMessageFormatter<IMessageContent, BaseLegacyFcfFormattedMessage> inboundMessageFormatter;

        /// <summary>
        /// A formatter that formats legacy messages to Next Gen message contents.
        /// </summary>
        private readonly IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent> outboundMessageFormatter;

        /// <summary>
        /// The connector being shimmed.
        /// </summary>
        private readonly IShimmableConnector connector;

        /// <summary>
        /// The state of the shim connector.
        /// </summary>
        private readonly IShimConnectorState shimConnectorState;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShimMessagingHelper"/> class.
        /// </summary>
        /// <param name="connector">The connector being shimmed.</param>
        /// <param name="shimConnectorState">The state of the shim connector.</param>
        /// <param name="inboundMessageFormatter">A formatter that can format Next Gen messages to legacy messages.</param>
        /// <param name="outboundMessageFormatter">A formatter that can format legacy messages to Next Gen messages.</param>
        public ShimMessagingHelper(
            IShimmableConnector connector,
            IShimConnectorState shimConnectorState,
            IMessageFormatter<IMessageContent, BaseLegacyFcfFormattedMessage> inboundMessageFormatter,
            IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent> outboundMessageFormatter
        )
        {
            // The checks come before any field is assigned and before handlers are registered, so
            // if one of them stops construction, no subscription to this instance is left on the
            // connector.
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(shimConnectorState, nameof(shimConnectorState));
            AssertionHelper.NotNull(inboundMessageFormatter, nameof(inboundMessageFormatter));
            AssertionHelper.NotNull(outboundMessageFormatter, nameof(outboundMessageFormatter));

            this.connector = connector;

            // The pending request map starts empty on every instance and is only filled by
            // OnIncomingChatIncoming, so request IDs issued by one helper mean nothing to another.
            incomingChatRequestStateByRequestId = new ConcurrentDictionary<string, IncomingChatRequestState>();
            this.outboundMessageFormatter = outboundMessageFormatter;
            this.inboundMessageFormatter = inboundMessageFormatter;
            this.shimConnectorState = shimConnectorState;
            // Registration comes last so that every field, including both formatters and the
            // request map, is set before the connector can invoke a handler; moving it earlier
            // could let an event arrive while a field is still null.
            RegisterEventHandlers();
        }

        /// <inheritdoc />
        public event EventHandler<ChatEventEventArgs<ChatEvent>> ChatEventAdded;

        /// <inheritdoc />
        public void Dispose()
        {
            // Removes exactly the three handlers added in RegisterEventHandlers, after which
            // connector events no longer reach this instance. The pending request map is left as
            // is and ChatEventAdded subscribers are not detached.
            connector.MessageReceived -= OnMessageReceived;
            connector.ComposingStateChanged -= OnComposingStateChanged;
            connector.IncomingChatStateChanged -= OnIncomingChatStateChanged;
        }

        /// <inheritdoc />
        public async void AcceptChatRequest(string requestId)
        {
            // AcceptChatRequest is async void, so the caller cannot await the connector call or
            // observe its failures, which are only logged here. A null ID is rejected before
            // touching the map because ConcurrentDictionary.TryRemove throws on a null key.
            if (requestId == null)
            {
                Logger.Error("Failed to accept chat request with ID '{0}' because an argument was null, see inner exception for details.");
                return;
            }

            // Only the four exception types below are caught; any other type escapes this async
            // void method, where no caller can catch it.
            try
            {
                // TryRemove both looks up and claims the request, so a given request ID is
                // accepted at most once even if two calls race, and an unknown or already handled
                // ID is ignored silently. The entry is gone before the connector call, so if
                // accepting then fails the same ID cannot be used again. The connector receives
                // the value stored in the state, not the local key.
                if (incomingChatRequestStateByRequestId.TryRemove(requestId, out var incomingChatRequestState))
                {
                    await connector.AcceptChatRequestAsync(incomingChatRequestState.RequestId);
                }
            }
            catch (ArgumentException e)
            {
                Logger.Error("Failed to accept chat request with ID '{0}' because an argument was invalid, see inner exception for details.", e, requestId);
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("Failed to accept chat request with ID '{0}' because the instant messaging manager was disposed, see inner exception for details.", e, requestId);
            }
            catch (NotSupportedException e)
            {
                Logger.Error("Failed to accept chat request with ID '{0}' because the Disabled Instant Messaging Manager does not support this operation. See inner exception for details.", e, requestId);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to accept chat request with ID '{0}' because of an invalid operation. See inner exception for details.", e, requestId);
            }
        }

        /// <inheritdoc />
        public void ChangeComposingState(string chatId, ComposingState composingState)
        {
            // A null chat ID is logged and dropped without raising any event, unlike the send
            // methods, which raise an ErrorEvent.
            if (chatId == null)
            {
                Logger.Error("Failed to change composing state because chat ID argument was null.");
                return;
            }

            try
            {
                // Only Typing maps to NotifyComposing; every other ComposingState value, including
                // Idle, maps to NotifyNotComposing.
                if (composingState == ComposingState.Typing)
                {
                    connector.NotifyComposing(chatId);
                }
                else
                {
                    connector.NotifyNotComposing(chatId);
                }
            }
            catch (ArgumentException e)
            {
                Logger.Error("Failed to change composing state because chat ID '{0}' is not valid. See the exception for details.", e, chatId);
            }
            catch (ObjectDisposedException e)
            {
                // This catch must stay above the InvalidOperationException one, since
                // ObjectDisposedException derives from InvalidOperationException.
                Logger.Error("Failed to change composing state because chat with ID '{0}' because the underlying connector has been disposed. See the exception for details.", e, chatId);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to change composing state because chat with ID '{0}' as an invalid operation took place. See the exception for details.", e, chatId);
            }
            catch (NotSupportedException e)
            {
                Logger.Error("Failed to change composing state because chat with ID '{0}' because the Instant Messaging Manager does not support this operation. See the exception for details.", e, chatId);
            }
        }

        /// <inheritdoc />
        public void CloseChat(string chatId)
        {
            if (chatId == null)
            {
                Logger.Error("Failed to close chat because chat ID argument was null.");
                return;
            }

            try
            {
                // The connector is closed first; if it throws, the catch blocks skip the cleanup
                // below and any pending requests for this chat stay in the map.
                connector.CloseChat(chatId);
                // Pending requests are matched by their stored chat ID, which
                // OnIncomingChatIncoming sets to the requester ID, using an ordinal comparison.
                // The matching keys are copied to a list first so removal does not run while the
                // query is still walking the dictionary. Removed entries raise no
                // ChatRequestCanceledEvent, and a later Idle notification for the chat finds
                // nothing and returns early.
                foreach (var chatRequestByChatId in incomingChatRequestStateByRequestId.Where(pair =>
                             string.Equals(pair.Value.ChatId, chatId, StringComparison.Ordinal)).Select(pair => pair.Key)
                             .ToList())
                {
                    incomingChatRequestStateByRequestId.TryRemove(chatRequestByChatId, out _);
                }
            }
            catch (OverflowException e)
            {
                Logger.Error("Failed to close chat because chat with ID '{0}' because closing conversation have reached their full capacity, see inner exception for details.", e, chatId);
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("Failed to close chat because chat with ID '{0}' because the underlying connector has been disposed. See inner exception for details.", e, chatId);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to close chat because chat with ID '{0}' as an invalid operation took place, see inner exception for details.", e, chatId);
            }
            catch (NotSupportedException e)
            {
                Logger.Error("Failed to close chat because chat with ID '{0}' because the Instant Messaging Manager does not support this operation. See inner exception for details.", e, chatId);
            }
        }

        /// <inheritdoc />
        public IEnumerable<HistorySearchResultSet> ConvertHistorySearchResults(IEnumerable<Collaboration.Connectors.Search.HistorySearchResultSet> results)
        {
            // Each Next Gen result set becomes one legacy HistorySearchResultSet with the same
            // chat ID, keeping the order of both the sets and the messages within them. Exceptions
            // from the formatter or the connector are not caught and reach the caller, and a null
            // results sequence throws when enumerated.
            var formattedResults = new List<HistorySearchResultSet>();
            foreach (Collaboration.Connectors.Search.HistorySearchResultSet result in results)
            {
                var formattedMessages = new List<ChatMessage>();
                foreach (IMessage message in result.Messages)
                {
                    IMessageContent nextGenMessageContent = message.Content;
                    MessageContent nextGenMessage = nextGenMessageContent as MessageContent;
                    StoryContent nextGenStory = nextGenMessageContent as StoryContent;
                    // Only the first SenderAliasMessageMetadata counts; with none, the alias is
                    // null.
                    string senderAlias = message.MessageMetadata.OfType<SenderAliasMessageMetadata>().FirstOrDefault()
                        ?.SenderAlias;
                    // These defaults apply when the content is neither a StoryContent nor a
                    // MessageContent: the legacy message is then a plain Message with an empty
                    // body and null parts.
                    MessageType messageType = MessageType.Message;
                    string messageBody = string.Empty;
                    IEnumerable<IMessagePart> messageParts = null;

                    // Story content takes the formatted Body as the legacy text and the story's
                    // own parts. The cast requires the inbound formatter to return a
                    // LegacyFcfFormattedStory for story content, otherwise an InvalidCastException
                    // is thrown.
                    if (nextGenStory != null)
                    {
                        messageType = nextGenStory.IsAlert ? MessageType.Alert : MessageType.Message;
                        messageBody = ((LegacyFcfFormattedStory)inboundMessageFormatter.Format(nextGenMessageContent)).Body;
                        messageParts = nextGenStory.Body;
                    }

                    // Plain message content takes the formatted Content as its text; the cast
                    // requires a LegacyFcfFormattedMessage from the formatter.
                    if (nextGenMessage != null)
                    {
                        messageType = nextGenMessage.IsAlert ? MessageType.Alert : MessageType.Message;
                        messageBody = ((LegacyFcfFormattedMessage)inboundMessageFormatter.Format(nextGenMessageContent)).Content;
                        messageParts = nextGenMessage.Body;
                    }

                    // A StoryMessage is created only for story content and carries its subject;
                    // everything else becomes a plain ChatMessage. Both get the same property
                    // assignments that follow.
                    ChatMessage formattedMessage = nextGenStory == null ? new ChatMessage() : new StoryMessage {Subject = nextGenStory.Subject};
                    // The legacy message ID is the connector's unique ID for the Next Gen message
                    // ID, formatted with the invariant culture so the string does not change with
                    // the current culture.
                    formattedMessage.MessageId = connector.GetUniqueMessageId(message.Id).ToString(CultureInfo.InvariantCulture);
                    formattedMessage.FromUserId = message.SenderId;
                    // Both the user ID and the user name are set to the sender ID; no name lookup
                    // is done.
                    formattedMessage.FromUserName = message.SenderId;
                    formattedMessage.Message = messageBody;
                    formattedMessage.MessageParts = messageParts;
                    formattedMessage.MessageType = messageType;
                    // Timestamps become Unix milliseconds; for example, a DateTimeOffset one
                    // second after the Unix epoch gives 1000.
                    formattedMessage.Timestamp = message.Timestamp.ToUnixTimeMilliseconds();
                    formattedMessage.FromUserAlias = senderAlias;
                    formattedMessages.Add(formattedMessage);
                }

                formattedResults.Add(new HistorySearchResultSet(result.ChatId, formattedMessages));
            }

            return formattedResults;
        }

        /// <inheritdoc />
        public IEnumerable<ChatMessage> ConvertChatHistoryResults(IEnumerable<IMessage> messages)
        {
            // Performs the same conversion as ConvertHistorySearchResults on a flat sequence and
            // returns a Collection in input order. Formatter or connector exceptions reach the
            // caller.
            var transformedMessages = new Collection<ChatMessage>();

            foreach (var message in messages)
            {
                long timestamp = message.Timestamp.ToUnixTimeMilliseconds();
                string fromUserId = message.SenderId;
                IMessageId id = message.Id;
                // subject stays empty unless the content is a story, and it later decides which
                // legacy type is built.
                string subject = string.Empty;
                MessageType messageType = MessageType.Message;
                string text = string.Empty;
                IMessageContent messageContent_ = message.Content;
                MessageContent messageContent = messageContent_ as MessageContent;
                string senderAlias = message.MessageMetadata.OfType<SenderAliasMessageMetadata>().FirstOrDefault()?.SenderAlias;
                IEnumerable<IMessagePart> messageParts = null;

                if (messageContent_ is StoryContent storyContent)
                {
                    messageType = storyContent.IsAlert ? MessageType.Alert : MessageType.Message;
                    text = ((LegacyFcfFormattedStory)inboundMessageFormatter.Format(messageContent_)).Body;
                    subject = storyContent.Subject;
                    messageParts = storyContent.Body;
                }

                if (messageContent != null)
                {
                    messageType = messageContent.IsAlert ? MessageType.Alert : MessageType.Message;
                    text = ((LegacyFcfFormattedMessage)inboundMessageFormatter.Format(messageContent_)).Content;
                    messageParts = messageContent.Body;
                }

                // Here the legacy type follows the subject rather than the content type: a
                // StoryContent whose Subject is null or empty becomes a plain ChatMessage, so no
                // subject is kept, while its text still comes from the story formatter.
                var chatMessage = string.IsNullOrEmpty(subject) ? new ChatMessage() : new StoryMessage {Subject = subject};
                chatMessage.MessageId = connector.GetUniqueMessageId(id).ToString(CultureInfo.InvariantCulture);
                chatMessage.FromUserId = fromUserId;
                chatMessage.FromUserName = fromUserId;
                chatMessage.Message = text;
                chatMessage.MessageParts = messageParts;
                chatMessage.MessageType = messageType;
                chatMessage.Timestamp = timestamp;
                chatMessage.FromUserAlias = senderAlias;
                transformedMessages.Add(chatMessage);
            }

            return transformedMessages;
        }

        /// <inheritdoc />
        public async void DeclineChatRequest(string requestId)
        {
            // Mirrors AcceptChatRequest. It is async void, rejects null before the map lookup,
            // claims the entry with TryRemove so a request is declined at most once, and ignores
            // unknown IDs without logging. A decline that fails after removal leaves no pending
            // entry behind.
            if (requestId == null)
            {
                Logger.Error("Failed to decline chat request because requestID argument was null.");
                return;
            }

            try
            {
                if (incomingChatRequestStateByRequestId.TryRemove(requestId, out var incomingChatRequestState))
                {
                    await connector.DeclineChatRequestAsync(incomingChatRequestState.RequestId);
                }
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("Failed to remove contact with ID '{0}' because the underlying connector has been disposed. See inner exception for details.", e, requestId);
            }
            catch (ArgumentException e)
            {
                Logger.Error("Failed to decline chat request with ID '{0}' because an argument was invalid, see inner exception for details.", e, requestId);
            }
            catch (NotSupportedException e)
            {
                Logger.Error("Failed to remove contact with ID '{0}' because the Instant Messaging Manager does not support this operation. See inner exception for details.", e, requestId);
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to decline chat request with ID '{0}' because of an invalid operation. See inner exception for details.", e, requestId);
            }
        }

        /// <inheritdoc />
        public async Task<FileDownloadResponse> DownloadFileAsync(string chatId, string fileId)
        {
            // No exceptions are caught here, so failures from resolving the file ID or from the
            // download propagate to the awaiting caller.
            var fileTransferResponse = await connector.DownloadFileAsync(connector.DeserializeFileId(fileId), chatId);
            // FileContent is null when the response has no FileContentMetadata, and that null is
            // passed into the response as is.
            var fileContent = fileTransferResponse.Metadata.OfType<FileContentMetadata>().FirstOrDefault()?.FileContent;
            // The size is reported in whole kilobytes, rounded down. For example, 2,500,000 bytes
            // gives 2441, and a file under 1024 bytes gives 0. Without size metadata it stays -1
            // (unknown).
            var fileSizeBytes = fileTransferResponse.Metadata.OfType<FileSizeMetadata>().FirstOrDefault()?.FileSizeBytes;
            var fileSize = fileSizeBytes.HasValue ? fileSizeBytes.Value / 1024L : -1L;
            var fileMetaData = fileTransferResponse.Metadata.OfType<FileNameMetadata>().FirstOrDefault();
            // A missing FileNameMetadata or a null Name falls back to the fixed name file.bin.
            var fileName = fileMetaData?.Name ?? "file.bin";
            // Completing the response tells the connector the download has been consumed.
            return new FileDownloadResponse(fileName, fileSize, fileContent, chatId, fileId, () => fileTransferResponse.CompletionHandle?.SetAsCompleted());
        }

        /// <inheritdoc />
        public async void SendMessageByName(string chatName, ChatType chatType, string message, MessageType messageType, string requestId)
        {
            // This method is async void, so the caller learns the outcome only through
            // ChatEventAdded. A null argument raises MessageSendingFailed without request or chat
            // context, because those values may be the null ones.
            if (chatName == null || message == null || requestId == null)
            {
                Logger.Error("Failed to send message to chat because an argument is null.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified
                        )
                    )
                );

                return;
            }

            // hasError records whether any catch ran, so SendMessage is called only after the chat
            // ID was resolved; on failure chatId keeps its empty default and is not used.
            var hasError = false;
            var chatId = string.Empty;
            try
            {
                // The legacy chat type is converted to the Next Gen type before the lookup. A
                // lookup failure raises GetChatIdFailed with the request ID, the chat name in the
                // chat ID position and the legacy chat type. NotSupportedException maps to
                // IMDisabled and GetGroupMetadataException to GetGroupMetadataError; the other
                // caught types use Unspecified. Exceptions of other types escape this async void
                // method.
                chatId = await connector.GetChatIdAsync(chatName, LegacyToNextGenTypeConverter.ToNextGetChatType(chatType));
            }
            catch (ArgumentException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with Id  '{chatName}' because an argument was invalid, see inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.Unspecified, requestId, chatName, chatType)));
            }
            catch (NotSupportedException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with Id  '{chatName}' because the Instant Messaging Manager does not support this operation. See inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.IMDisabled, requestId, chatName, chatType)));
            }
            catch (ObjectDisposedException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with name '{chatName}' because the underlying connector was disposed. See inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.Unspecified, requestId, chatName, chatType)));
            }
            catch (GetGroupMetadataException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with name '{chatName}' while getting group metadata. See inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.GetGroupMetadataError, requestId, chatName, chatType)));
            }
            catch (InvalidOperationException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with name '{chatName}' as a connection to messaging system is not established. See inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.Unspecified, requestId, chatName, chatType)));
            }

            if (!hasError)
            {
                // SendMessage repeats the null checks and formats the text. The send itself runs
                // in DoSendMessage, which returns no task, so this method can finish before the
                // message is sent.
                SendMessage(chatId, message, messageType, requestId);
            }
        }

        /// <inheritdoc />
        public void SendMessage(string chatId, string message, MessageType messageType, string requestId)
        {
            // Null arguments raise MessageSendingFailed without request context. Otherwise the
            // text becomes a LegacyFcfFormattedMessage whose alert flag is true only for
            // MessageType.Alert, and the outbound formatter converts it to Next Gen content.
            if (chatId == null || message == null || requestId == null)
            {
                Logger.Error("Failed to send message to chat because an argument is null.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified
                        )
                    )
                );

                return;
            }

            // The chat type is not looked up here, so a formatting ArgumentException is reported
            // with ChatType.Private whatever the chat's real type.
            ChatType chatType = ChatType.Private;
            try
            {
                var legacyFormattedMessage = new LegacyFcfFormattedMessage(message, messageType == MessageType.Alert);
                IMessageContent messageContent = outboundMessageFormatter.Format(legacyFormattedMessage);
                // DoSendMessage is async void, so its exceptions never reach this try block, which
                // only covers building and formatting the legacy message; DoSendMessage handles
                // its own failures.
                DoSendMessage(chatId, messageContent, messageType, requestId);
            }
            catch (ArgumentException e)
            {
                Logger.Error("Failed to send message to chat with ID '{0}' because an argument was invalid. See the exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified,
                            requestId,
                            chatId,
                            chatType
                        )));
            }
        }

        /// <inheritdoc />
        public async void SendStoryByName(string chatName, ChatType chatType, string content, string subject,
            MessageType messageType, string requestId)
        {
            // Follows the same flow as SendMessageByName for stories, with subject also required.
            // Failures to resolve the chat name raise GetChatIdFailed with the same code mapping,
            // and only a resolved ID reaches SendStory.
            if (chatName == null || content == null || subject == null || requestId == null)
            {
                Logger.Error("Failed to send story to chat because an argument is null.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified
                        )
                    )
                );

                return;
            }

            var hasError = false;
            var chatId = string.Empty;
            try
            {
                chatId = await connector.GetChatIdAsync(chatName, LegacyToNextGenTypeConverter.ToNextGetChatType(chatType));
            }
            catch (ArgumentException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with name  '{chatName}' because an argument was invalid, see inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.Unspecified, requestId, chatName, chatType)));
            }
            catch (NotSupportedException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with name  '{chatName}' because the Instant Messaging Manager does not support this operation. See inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.IMDisabled, requestId, chatName, chatType)));
            }
            catch (ObjectDisposedException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with name '{chatName}' because the group manager was disposed. See inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.Unspecified, requestId, chatName, chatType)));
            }
            catch (GetGroupMetadataException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with name '{chatName}' while getting group metadata. See inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.GetGroupMetadataError, requestId, chatName, chatType)));
            }
            catch (InvalidOperationException e)
            {
                hasError = true;
                Logger.Error($"Failed to to get chat with name '{chatName}' as a connection to messaging system is not established. See inner exception for details.", e);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.GetChatIdFailed, ErrorCode.Unspecified, requestId, chatName, chatType)));
            }

            if (!hasError)
            {
                SendStory(chatId, content, subject, messageType, requestId);
            }
        }

        /// <inheritdoc />
        public void SendStory(string chatId, string content, string subject, MessageType messageType, string requestId)
        {
            // Null arguments raise MessageSendingFailed without context. Otherwise the story is
            // built as a LegacyFcfFormattedStory from subject and content, with the alert flag set
            // only for MessageType.Alert, and converted to Next Gen content for DoSendStory.
            if (chatId == null || content == null || subject == null || requestId == null)
            {
                Logger.Error("Failed to send story to chat because an argument is null.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified
                        )
                    )
                );

                return;
            }

            try
            {
                var legacyFormattedStory =
                    new LegacyFcfFormattedStory(subject, content, messageType == MessageType.Alert);
                IMessageContent messageContent = outboundMessageFormatter.Format(legacyFormattedStory);
                DoSendStory(chatId, messageContent, messageType, requestId);
            }
            catch (ArgumentException e)
            {
                // Unlike SendMessage, this error carries the chat's actual legacy type, looked up
                // from the connector for the chat ID.
                var chatType = NextGenToLegacyTypeConverter.ToLegacyChatType(connector.GetChatType(chatId));
                Logger.Error("Failed to send story to chat with ID '{0}' because an argument was invalid, see inner exception for details.",
                    e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                        ErrorCode.Unspecified, requestId, chatId, chatType)));
            }
        }

        /// <inheritdoc />
        public void SendMessageWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts,
            MessageType messageType, string requestId)
        {
            if (chatId == null || messageParts == null || requestId == null)
            {
                Logger.Error("Failed to send message to chat because an argument is null.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified
                        )
                    )
                );

                return;
            }

            // The alert flag is true only for MessageType.Alert; any other type sends a normal
            // message.
            var nextGenMessageContent = new MessageContent(messageParts, messageType == MessageType.Alert);
            DoSendMessage(chatId, nextGenMessageContent, messageType, requestId);
        }

        /// <inheritdoc />
        public void SendStoryWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts,
            string subject, MessageType messageType, string requestId)
        {
            // Works like SendMessageWithMessageParts, but wraps the parts in a StoryContent with
            // the given subject, which DoSendStory requires.
            if (chatId == null || messageParts == null || subject == null || requestId == null)
            {
                Logger.Error("Failed to send story to chat because an argument is null.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified
                        )
                    )
                );

                return;
            }

            var story = new StoryContent(subject, messageParts, messageType == MessageType.Alert);
            DoSendStory(chatId, story, messageType, requestId);
        }

        /// <inheritdoc />
        public async Task UploadFilesAsync(IBatchFileUploadRequest batchRequest)
        {
            // The whole batch is wrapped, so an exception of any type escaping ProcessFilesAsync
            // becomes a single FileUploadFailed error with InvalidUploadQueryString, and no
            // FileBatchUploadedEvent is raised. Per-file failures are handled inside the callback
            // and do not end the batch here.
            try
            {
                // The local start time is taken before processing, and the time elapsed since then
                // feeds DurationSeconds in the batch event.
                var start = DateTime.Now;
                // Only successfully uploaded files are added, so the batch event lists the
                // successes, not every file in the request.
                var uploadedFiles = new List<UploadedFile>();
                // ProcessFilesAsync invokes this callback with each file's chat ID, name, batch ID
                // and stream. The callback returns true on success and false after it has reported
                // a caught failure.
                await batchRequest.ProcessFilesAsync(
                    async (chatId, fileName, batchId, fileStream) =>
                    {
                        try
                        {
                            // The stream is passed to the connector as is; this callback does not
                            // dispose it.
                            var response = await connector
                                .UploadFileAsync(fileName, chatId, fileStream);
                            var fileSizeInBytesMetadata = response.Metadata.OfType<FileSizeMetadata>().FirstOrDefault();
                            // Size becomes whole kilobytes, rounded down, then cast to int; for
                            // example 5,000 bytes gives 4 and 900 bytes gives 0. Without
                            // FileSizeMetadata the size is 0, whereas DownloadFileAsync uses -1
                            // for the same case.
                            int fileSize = fileSizeInBytesMetadata == null ? 0 : (int)(fileSizeInBytesMetadata.FileSizeBytes / 1024);
                            var fileNameMetadata = response.Metadata.OfType<FileNameMetadata>().FirstOrDefault();
                            // When the connector reports a file name, it replaces the name
                            // supplied by the batch, and the event, the log entry and the
                            // UploadedFile record all use it.
                            if (fileNameMetadata != null)
                            {
                                fileName = fileNameMetadata.Name;
                            }

                            // The connector's file ID is serialized to the string that
                            // DownloadFileAsync later passes to DeserializeFileId. If
                            // serialization fails with a SerializationException, the catch below
                            // reports the file as failed, even though UploadFileAsync has already
                            // returned.
                            var fileId = connector.SerializeFileId(response.FileId);
                            uploadedFiles.Add(new UploadedFile(fileName, fileId, fileSize, batchRequest.BatchId));
                            // Each success raises its own FileUploadedEvent before the batch
                            // event. The event takes its chat and batch IDs from the batch request
                            // rather than from the callback's arguments.
                            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new FileUploadedEvent
                            {
                                BatchId = batchRequest.BatchId,
                                ChatId = batchRequest.ChatId,
                                FileId = fileId,
                                FileName = fileName,
                                FileSizeKB = fileSize
                            }));

                            Logger.Info("Uploaded file '{0}' to chat '{1}' with ID '{2}' and size '{3}'.", fileName,
                                chatId, response.FileId, fileSize);
                            return true;
                        }
                        catch (FileTransferException ex)
                        {
                            // Any failure reason without a case falls back to Unspecified, so a
                            // new FileTransferFailureReason needs its own case here to get a
                            // specific code.
                            ErrorCode errorCode;
                            switch (ex.FailureReason)
                            {
                                case FileTransferFailureReason.SizeLimitExceeded:
                                    errorCode = ErrorCode.FileTooLargeAsConfigured;
                                    break;
                                case FileTransferFailureReason.NotFound:
                                    errorCode = ErrorCode.FileNotExist;
                                    break;
                                case FileTransferFailureReason.Invalid:
                                    errorCode = ErrorCode.InvalidUploadQueryString;
                                    break;
                                case FileTransferFailureReason.Disabled:
                                    errorCode = ErrorCode.UploadNotEnabled;
                                    break;
                                default:
                                    errorCode = ErrorCode.Unspecified;
                                    break;
                            }

                            Logger.Error("Failed to upload file '{0}' to chat '{1}'. See the exception for details.",
                                ex, fileName, chatId);
                            EventUtilities.SafeRaise(this, ref this.ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.FileUploadFailed, errorCode,
                                batchRequest.BatchId, batchRequest.ChatId)));
                        }
                        catch (TimeoutException ex)
                        {
                            // Timeouts are logged as warnings rather than errors and reported with
                            // ErrorCode.TimedOut.
                            Logger.Warn("Failed to upload file: {0} to chat: {1}", ex, fileName, chatId);
                            EventUtilities.SafeRaise(this, ref this.ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.FileUploadFailed, ErrorCode.TimedOut,
                                batchRequest.BatchId, batchRequest.ChatId)));
                        }
                        catch (ObjectDisposedException ex)
                        {
                            // ObjectDisposedException derives from InvalidOperationException, so
                            // this catch must stay before that one; both report ServerError.
                            Logger.Error("Failed to upload file '{0}' to chat '{1}'. See the exception for details.",
                                ex, fileName, chatId);
                            EventUtilities.SafeRaise(this, ref this.ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.FileUploadFailed,
                                ErrorCode.ServerError,
                                batchRequest.BatchId, batchRequest.ChatId)));
                        }
                        catch (InvalidOperationException ex)
                        {
                            Logger.Error("Failed to upload file '{0}' to chat '{1}'. See the exception for details.",
                                ex, fileName, chatId);
                            EventUtilities.SafeRaise(this, ref this.ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.FileUploadFailed,
                                ErrorCode.ServerError,
                                batchRequest.BatchId, batchRequest.ChatId)));
                        }
                        catch (ArgumentException ex)
                        {
                            // This also catches derived types such as ArgumentNullException, all
                            // reported as InvalidUploadQueryString.
                            Logger.Error("Failed to upload file '{0}' to chat '{1}'. See the exception for details.",
                                ex, fileName, chatId);
                            EventUtilities.SafeRaise(this, ref this.ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.FileUploadFailed,
                                ErrorCode.InvalidUploadQueryString,
                                batchRequest.BatchId, batchRequest.ChatId)));
                        }
                        catch (OperationThrottledException ex)
                        {
                            Logger.Info("Failed to upload file '{0}' to chat '{1}' as the operation was throttled " +
                                        "with reason '{2}'.", ex, fileName, chatId, ex.FailureReason);
                            // ContentTooLong and ConcurrentOperationLimitExceeded get specific
                            // codes; every other throttle reason maps to UploadServerError. The
                            // throttle is logged at info level, not as an error.
                            ErrorCode errorCode;
                            switch (ex.FailureReason)
                            {
                                case ThrottleReason.ContentTooLong:
                                    errorCode = ErrorCode.FileTooLargeAsConfigured;
                                    break;
                                case ThrottleReason.ConcurrentOperationLimitExceeded:
                                    errorCode = ErrorCode.TooManyUploadRequests;
                                    break;
                                default:
                                    errorCode = ErrorCode.UploadServerError;
                                    break;
                            }

                            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.FileUploadFailed,
                                errorCode, batchRequest.BatchId, batchRequest.ChatId)));
                        }
                        catch (OperationCanceledException ex)
                        {
                            // This also catches TaskCanceledException, which derives from
                            // OperationCanceledException. Cancellation is logged only at verbose
                            // level but still raises FileUploadFailed with UploadServerError, and
                            // the file is left out of the batch result.
                            Logger.Verbose("Failed to upload file '{0}' to chat '{1}' as the operation was canceled.",
                                ex, fileName, chatId);
                            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.FileUploadFailed,
                                ErrorCode.UploadServerError,
                                batchRequest.BatchId, batchRequest.ChatId)));
                        }
                        catch (SerializationException ex)
                        {
                            Logger.Verbose("Failed to upload file '{0}' to chat '{1}' as it failed to serialise the " +
                                           "file ID.", ex, fileName, chatId);
                            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.FileUploadFailed,
                                ErrorCode.UploadServerError,
                                batchRequest.BatchId, batchRequest.ChatId)));
                        }

                        // Reached only after one of the catches above has reported the failure;
                        // exceptions of other types skip it and escape the callback to
                        // ProcessFilesAsync, from where they can reach the outer catch.
                        return false;
                    }
                );
                int seconds = (DateTime.Now - start).Seconds;
                // Raised once per batch after ProcessFilesAsync completes, even when no file
                // succeeded and Files is empty.
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new FileBatchUploadedEvent
                {
                    BatchId = batchRequest.BatchId,
                    ChatId = batchRequest.ChatId,
                    Files = uploadedFiles,
                    DurationSeconds = seconds
                }));
            }
            catch (Exception ex)
            {
                // The log entry and the event both use the batch's IDs, so batchRequest must not
                // be null; a null request would throw again inside this catch.
                Logger.Error("Failed to upload file batch '{0}' to chat '{1}'. See the exception for details.", ex, batchRequest.BatchId, batchRequest.ChatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.FileUploadFailed,
                    ErrorCode.InvalidUploadQueryString, batchRequest.BatchId,
                    batchRequest.ChatId)));
            }
        }

        /// <summary>
        /// Sends message content to a chat on the underlying connector and raises the resulting events.
        /// </summary>
        /// <param name="chatId">The ID of the chat to send to.</param>
        /// <param name="messageContent">The content to send.</param>
        /// <param name="messageType">The type of the message.</param>
        /// <param name="requestId">The ID of the send request.</param>
        private async void DoSendMessage(string chatId, IMessageContent messageContent, MessageType messageType, string requestId)
        {
            // This method is async void, so callers cannot await the send and every outcome,
            // success or failure, is delivered through ChatEventAdded. The null check repeats the
            // callers' checks because the method is reached from both SendMessage and
            // SendMessageWithMessageParts.
            if (chatId == null || messageContent == null || requestId == null)
            {
                Logger.Error("Failed to send message to chat because an argument is null.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified
                        )
                    )
                );

                return;
            }

            // Private is the value reported by the error events if GetChatType throws before
            // chatType is assigned.
            ChatType chatType = ChatType.Private;
            try
            {
                // The legacy chat type is resolved first so that the error events below can report
                // it.
                chatType = NextGenToLegacyTypeConverter.ToLegacyChatType(connector.GetChatType(chatId));
                NextGenContracts.ChatType nextGenChatType = connector.GetChatType(chatId);
                // Private chats are opened on the connector before sending; group chats are sent
                // to directly.
                if (nextGenChatType == NextGenContracts.ChatType.Private)
                {
                    connector.OpenChat(chatId);
                }

                // The connector returns the sent message, and its content, not the content passed
                // in, is formatted back to legacy text for the events. The cast requires the
                // inbound formatter to return a LegacyFcfFormattedMessage for that content.
                IMessage sentMessage = await connector.SendMessageAsync(chatId, messageContent);
                var legacyFormattedMessage = (LegacyFcfFormattedMessage)inboundMessageFormatter.Format(sentMessage.Content);
                // MessageSentEvent pairs the legacy text with the Next Gen content and the
                // caller's request ID, so the caller can match the outcome to its send.
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new MessageSentEvent
                {
                    ChatId = chatId,
                    Message = legacyFormattedMessage.Content,
                    MessageContent = sentMessage.Content,
                    RequestId = requestId
                }));

                // For group chats a MessageReceivedEvent is also raised for the sent message, with
                // the logged-on user as sender ID and name, the chat ID in both chat positions,
                // and the ID and timestamp taken from the connector. Private chats raise only
                // MessageSentEvent. The parts are null when the sent content is not a
                // MessageContent.
                if (nextGenChatType == NextGenContracts.ChatType.Group)
                {
                    EventUtilities.SafeRaise(this, ref ChatEventAdded,
                        new ChatEventEventArgs<ChatEvent>(
                            new MessageReceivedEvent(
                                connector.GetUniqueMessageId(sentMessage.Id).ToString(CultureInfo.InvariantCulture),
                                shimConnectorState.LoggedOnUserId,
                                shimConnectorState.LoggedOnUserId,
                                chatId,
                                chatId,
                                NextGenToLegacyTypeConverter.ToLegacyChatType(connector.GetChatType(chatId)),
                                legacyFormattedMessage.Content,
                                (sentMessage.Content as MessageContent)?.Body,
                                messageType,
                                connector.GetTimestamp(sentMessage.Id).ToUnixTimeMilliseconds(),
                                sentMessage.MessageMetadata
                            )
                        )
                    );
                }
            }
            catch (MessageSendException e)
            {
                // MessageTooLong is handled ahead of the switch and returns early; the other
                // reasons go through the switch below, all as MessageSendingFailed.
                if (e.FailureReason == MessageSendFailureReason.MessageTooLong)
                {
                    Logger.Error("Failed to send message to chat with ID '{0}' since the message is too long. See the exception for details.", e, chatId);
                    EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                        ErrorCode.MessageTooLong, requestId, chatId)));
                    return;
                }

                // Only the default branch includes the chat type in its error event; the specific
                // reasons report the request and chat ID alone.
                switch (e.FailureReason)
                {
                    case MessageSendFailureReason.StoryContentTooLong:
                        Logger.Error("Failed to send message to chat with ID '{0}' since the story content is too long. See the exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                            ErrorCode.StoryContentTooLong, requestId, chatId)));
                        break;
                    case MessageSendFailureReason.StoryTitleTooLong:
                        Logger.Error("Failed to send message to chat with ID '{0}' since the story subject is too long. See the exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                            ErrorCode.StorySubjectTooLong, requestId, chatId)));
                        break;
                    case MessageSendFailureReason.DestinationUnavailable:
                        Logger.Error("Failed to send message to chat with ID '{0}' because the user is unavailable. See the exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                            ErrorCode.UserUnavailable, requestId, chatId)));
                        break;
                    case MessageSendFailureReason.DestinationDoesNotExist:
                        Logger.Error("Failed to send message to chat with ID '{0}' because the user does not exist. See the exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                            ErrorCode.UserNotExist, requestId, chatId)));
                        break;
                    case MessageSendFailureReason.NotAuthorized:
                        Logger.Error("Failed to send message to chat with ID '{0}' because the user is not authorized to send to this chat. See the exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                            ErrorCode.NoPermission, requestId, chatId)));
                        break;
                    case MessageSendFailureReason.Declined:
                        Logger.Error("Failed to send message to chat with ID '{0}' because the request was declined. See the exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                            ErrorCode.Declined, requestId, chatId)));
                        break;
                    case MessageSendFailureReason.TimedOut:
                        Logger.Error("Failed to send message to chat with ID '{0}' because the request timed out. See the exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                            ErrorCode.TimedOut, requestId, chatId)));
                        break;
                    default:
                        Logger.Error("Failed to send message to chat with ID '{0}'. See the exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified, requestId, chatId, chatType)));
                        break;
                }
            }
            catch (ArgumentException e)
            {
                Logger.Error("Failed to send message to chat with ID '{0}' because an argument was invalid. See the exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.Unspecified, requestId, chatId, chatType)));
            }
            catch (NotSupportedException e)
            {
                Logger.Error("Failed to send message to chat with ID '{0}' because the Instant Messaging Manager does not support this operation. See the exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.IMDisabled, requestId, chatId)));
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("Failed to send message to chat with ID '{0}' because the underlying connector has been disposed. See the exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.Unspecified, requestId, chatId)));
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to send message to chat with ID '{0}' because an invalid operation was attempted. See the exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.Unspecified, requestId, chatId)));
            }
            catch (TimeoutException e)
            {
                Logger.Error("Failed to send message to chat with ID '{0}' because the given operation has timed out. See the exception for details.", e, chatId);
                // A TimeoutException maps to TimedOut, the same code the MessageSendException
                // switch uses for MessageSendFailureReason.TimedOut.
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.TimedOut, requestId, chatId)));
            }
            catch (OperationThrottledException e)
            {
                // Throttling maps ContentTooLong to FileTooLargeAsConfigured and every other
                // reason to TooManyUploadRequests, and is logged only at verbose level.
                ErrorCode errorCode = e.FailureReason == ThrottleReason.ContentTooLong ? ErrorCode.FileTooLargeAsConfigured : ErrorCode.TooManyUploadRequests;
                Logger.Verbose("Adding error with code '{0}' because the operation to send mesage to '{1}' was throttled with reason '{2}'.", errorCode, chatId, e.FailureReason);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    errorCode, requestId, chatId)));
            }
        }

        /// <summary>
        /// Sends story content to a chat on the underlying connector and raises the resulting events.
        /// </summary>
        /// <param name="chatId">The ID of the chat to send to.</param>
        /// <param name="messageContent">The story content to send.</param>
        /// <param name="messageType">The type of the story.</param>
        /// <param name="requestId">The ID of the send request.</param>
        private async void DoSendStory(string chatId, IMessageContent messageContent, MessageType messageType, string requestId)
        {
            // Plays the same role as DoSendMessage for stories. Beyond the null checks, the
            // content must be a StoryContent, because its subject is used for the group echo
            // event; anything else raises MessageSendingFailed without sending.
            if (chatId == null || messageContent == null || requestId == null)
            {
                Logger.Error("Failed to send story to chat because an argument is null.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified
                        )
                    )
                );

                return;
            }

            var storyContent = messageContent as StoryContent;
            if (storyContent == null)
            {
                Logger.Error("Failed to send story to chat because the message was not a story.");
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new ErrorEvent(
                            ErrorType.MessageSendingFailed,
                            ErrorCode.Unspecified
                        )
                    )
                );

                return;
            }

            try
            {
                // The chat type is looked up once here and reused for opening, for the group check
                // and for the echo event's legacy type.
                NextGenContracts.ChatType nextGenChatType = connector.GetChatType(chatId);
                if (nextGenChatType == NextGenContracts.ChatType.Private)
                {
                    connector.OpenChat(chatId);
                }

                IMessage sentMessage = await connector.SendMessageAsync(chatId, storyContent);
                // The body comes from a LegacyFcfFormattedStory's Body, but if the formatter
                // returns a LegacyFcfFormattedMessage its Content is used instead; if it returns
                // neither, body stays null.
                BaseLegacyFcfFormattedMessage formattedMessage = inboundMessageFormatter.Format(sentMessage.Content);
                string body = (formattedMessage as LegacyFcfFormattedStory)?.Body;
                var legacyFormattedMessage = formattedMessage as LegacyFcfFormattedMessage;
                if (legacyFormattedMessage != null)
                {
                    body = legacyFormattedMessage.Content;
                }

                // StorySentEvent carries the body, the sent Next Gen content and the request ID
                // for matching; its chat type argument is fixed at Group and its first argument is
                // an empty string.
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new StorySentEvent(string.Empty, chatId, ChatType.Group, body, sentMessage.Content, requestId)));

                // Group chats also get a StoryReceivedEvent for the sent story. Unlike
                // DoSendMessage, the sender ID and name come from the sent message's SenderId
                // rather than the logged-on user, and the subject comes from the content that was
                // sent.
                if (nextGenChatType == NextGenContracts.ChatType.Group)
                {
                    EventUtilities.SafeRaise(this, ref ChatEventAdded,
                        new ChatEventEventArgs<ChatEvent>(
                            new StoryReceivedEvent(
                                connector.GetUniqueMessageId(sentMessage.Id).ToString(CultureInfo.InvariantCulture),
                                sentMessage.SenderId,
                                sentMessage.SenderId,
                                chatId,
                                chatId,
                                NextGenToLegacyTypeConverter.ToLegacyChatType(nextGenChatType),
                                body,
                                (sentMessage.Content as StoryContent)?.Body,
                                messageType,
                                storyContent.Subject,
                                connector.GetTimestamp(sentMessage.Id).ToUnixTimeMilliseconds(),
                                sentMessage.MessageMetadata
                            )
                        )
                    );
                }
            }
            catch (MessageSendException e)
            {
                // Story failures reported by the connector use ErrorType.StorySendingFailed, while
                // the other catches below use MessageSendingFailed. MessageTooLong and
                // StoryContentTooLong both become StoryContentTooLong, and reasons without a case
                // fall to the default, which alone adds the chat type.
                switch (e.FailureReason)
                {
                    case MessageSendFailureReason.MessageTooLong:
                        Logger.Error("Failed to send message to chat with ID '{0}' since the message is too long, see inner exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.StorySendingFailed,
                            ErrorCode.StoryContentTooLong, requestId, chatId)));
                        break;
                    case MessageSendFailureReason.StoryContentTooLong:
                        Logger.Error("Failed to send message to chat with ID '{0}' since the story content is too long, see inner exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.StorySendingFailed,
                            ErrorCode.StoryContentTooLong, requestId, chatId)));
                        break;
                    case MessageSendFailureReason.StoryTitleTooLong:
                        Logger.Error("Failed to send message to chat with ID '{0}' since the story subject is too long, see inner exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.StorySendingFailed,
                            ErrorCode.StorySubjectTooLong, requestId, chatId)));
                        break;
                    case MessageSendFailureReason.NotAuthorized:
                        Logger.Error("Failed to send message to chat with ID '{0}' since the user is not authorized to send to this chat, see inner exception for details.", e, chatId);
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.StorySendingFailed,
                            ErrorCode.NoPermission, requestId, chatId)));
                        break;
                    default:
                        Logger.Error("Failed to send message to chat with ID '{0}', see inner exception for details.", e, chatId);
                        var chatType = NextGenToLegacyTypeConverter.ToLegacyChatType(connector.GetChatType(chatId));
                        EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.StorySendingFailed,
                            ErrorCode.Unspecified, requestId, chatId, chatType)));
                        break;
                }
            }
            catch (ArgumentException e)
            {
                // The chat type is fetched from the connector again for the error event, as in
                // SendStory.
                var chatType = NextGenToLegacyTypeConverter.ToLegacyChatType(connector.GetChatType(chatId));
                Logger.Error("Failed to send story to chat with ID '{0}' because an argument was invalid, see inner exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.Unspecified, requestId, chatId, chatType)));
            }
            catch (NotSupportedException e)
            {
                Logger.Error("Failed to send story to chat with ID '{0}' because the Instant Messaging Manager does not support this operation. See inner exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.IMDisabled, requestId, chatId)));
            }
            catch (ObjectDisposedException e)
            {
                Logger.Error("Failed to send story to chat with ID '{0}' because the underlying connector has been disposed, see inner exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.Unspecified, requestId, chatId)));
            }
            catch (InvalidOperationException e)
            {
                Logger.Error("Failed to send story to chat with ID '{0}' because an invalid operation was attempted, see inner exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.Unspecified, requestId, chatId)));
            }
            catch (TimeoutException e)
            {
                Logger.Error("Failed to send story to chat with ID '{0}' because the given operation has timed out. See inner exception for details.", e, chatId);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    ErrorCode.TimedOut, requestId, chatId)));
            }
            catch (OperationThrottledException e)
            {
                // Uses the same throttle mapping as DoSendMessage: ContentTooLong gives
                // FileTooLargeAsConfigured and any other reason TooManyUploadRequests.
                ErrorCode errorCode = e.FailureReason == ThrottleReason.ContentTooLong ? ErrorCode.FileTooLargeAsConfigured : ErrorCode.TooManyUploadRequests;
                Logger.Verbose("Adding error with code '{0}' because the operation to send story to '{1}' was throttled with reason '{2}'.", errorCode, chatId, e.FailureReason);
                EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(new ErrorEvent(ErrorType.MessageSendingFailed,
                    errorCode, requestId, chatId)));
            }
        }

        /// <summary>
        /// Registers event handlers with the underlying connector.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Each subscription here pairs with an unsubscription in Dispose; a handler added here
            // must also be removed there.
            connector.MessageReceived += OnMessageReceived;
            connector.ComposingStateChanged += OnComposingStateChanged;
            connector.IncomingChatStateChanged += OnIncomingChatStateChanged;
        }

        /// <summary>
        /// Called when a message has been received on any connector.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="messageReceivedEventsArgs">The event data.</param>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventsArgs)
        {
            // The unique message ID and legacy chat type are computed before the content is
            // inspected, so both branches and the story branch's error log can use them.
            var uniqueMessageId = connector.GetUniqueMessageId(messageReceivedEventsArgs.Message.Id).ToString(CultureInfo.InvariantCulture);
            var chatType = NextGenToLegacyTypeConverter.ToLegacyChatType(connector.GetChatType(messageReceivedEventsArgs.ChatId));

            var message = messageReceivedEventsArgs.Message;
            var messageContent = message.Content;
            var nextGenMessage = messageContent as MessageContent;
            var nextGenStory = messageContent as StoryContent;
            // Stories raise StoryReceivedEvent with the formatted body and subject. An argument
            // exception from formatting is logged and reported as an ErrorEvent with no message or
            // chat context, and nothing else is raised for that message.
            if (nextGenStory != null)
            {
                var messageType = nextGenStory.IsAlert ? MessageType.Alert : MessageType.Message;

                try
                {
                    var story = (LegacyFcfFormattedStory) inboundMessageFormatter.Format(messageContent);
                    EventUtilities.SafeRaise(this, ref ChatEventAdded,
                        new ChatEventEventArgs<ChatEvent>(
                            new StoryReceivedEvent(
                                uniqueMessageId,
                                message.SenderId,
                                message.SenderId,
                                messageReceivedEventsArgs.ChatId,
                                messageReceivedEventsArgs.ChatId,
                                chatType,
                                story.Body,
                                nextGenStory.Body,
                                messageType,
                                story.Subject,
                                message.Timestamp.ToUnixTimeMilliseconds(),
                                message.MessageMetadata
                            )
                        )
                    );
                }
                catch (ArgumentNullException e)
                {
                    // ArgumentNullException must come before ArgumentException because it derives
                    // from it.
                    Logger.Error($"Failed to format received message with ID '{uniqueMessageId}' due to a null argument. See inner exception for details.", e);
                    EventUtilities.SafeRaise(this, ref ChatEventAdded,
                        new ChatEventEventArgs<ChatEvent>(
                            new ErrorEvent(
                                ErrorType.Unspecified,
                                ErrorCode.Unspecified
                            )
                        )
                    );
                }
                catch (ArgumentException e)
                {
                    Logger.Error($"Failed to format received message with ID '{uniqueMessageId}' due to an invalid argument. See inner exception for details.", e);
                    EventUtilities.SafeRaise(this, ref ChatEventAdded,
                        new ChatEventEventArgs<ChatEvent>(
                            new ErrorEvent(
                                ErrorType.Unspecified,
                                ErrorCode.Unspecified
                            )
                        )
                    );
                }
            }

            // Plain messages raise MessageReceivedEvent. This branch has no try block, so a
            // formatting exception here propagates to the code that raised MessageReceived.
            // Content that is neither a story nor a plain message raises no event at all.
            if (nextGenMessage != null)
            {
                var messageType = nextGenMessage.IsAlert ? MessageType.Alert : MessageType.Message;
                var body = (LegacyFcfFormattedMessage)inboundMessageFormatter.Format(messageContent);
                EventUtilities.SafeRaise(this, ref ChatEventAdded,
                    new ChatEventEventArgs<ChatEvent>(
                        new MessageReceivedEvent(
                            uniqueMessageId,
                            message.SenderId,
                            message.SenderId,
                            messageReceivedEventsArgs.ChatId,
                            messageReceivedEventsArgs.ChatId,
                            chatType,
                            body.Content,
                            nextGenMessage.Body,
                            messageType,
                            message.Timestamp.ToUnixTimeMilliseconds(),
                            message.MessageMetadata
                        )
                    )
                );
            }
        }

        /// <summary>
        /// Called when the composing state of a connector changes.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="composingStateChangedEventArgs">The event data.</param>
        private void OnComposingStateChanged(object sender, ComposingStateChangedEventArgs composingStateChangedEventArgs)
        {
            // IsComposing true maps to Typing and false to Idle, mirroring the mapping
            // ChangeComposingState uses on the way out.
            var composingState = composingStateChangedEventArgs.IsComposing ? ComposingState.Typing : ComposingState.Idle;
            EventUtilities.SafeRaise(this, ref ChatEventAdded,
                new ChatEventEventArgs<ChatEvent>(
                    new ComposingStateChangedEvent(
                        composingStateChangedEventArgs.ChatId,
                        composingStateChangedEventArgs.UserId,
                        composingState
                    )
                )
            );
        }

        /// <summary>
        /// Called when the incoming chat state has changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="incomingChatStateChangedEventArgs">The event data.</param>
        private void OnIncomingChatStateChanged(object sender, IncomingChatStateChangedEventArgs incomingChatStateChangedEventArgs)
        {
            IncomingChatState state = incomingChatStateChangedEventArgs.NewChatState;
            // Only Idle and Incoming are handled; any other IncomingChatState value is ignored
            // without logging.
            switch (state)
            {
                case IncomingChatState.Idle:
                    OnIncomingChatIdle(incomingChatStateChangedEventArgs);
                    break;

                case IncomingChatState.Incoming:
                    OnIncomingChatIncoming(incomingChatStateChangedEventArgs);
                    break;
            }
        }

        /// <summary>
        /// Called when an incoming chat becomes incoming.
        /// </summary>
        /// <param name="incomingChatStateChangedEventArgs">The event data.</param>
        private void OnIncomingChatIncoming(IncomingChatStateChangedEventArgs incomingChatStateChangedEventArgs)
        {
            // The requester ID serves as the chat ID for pending requests; CloseChat and
            // OnIncomingChatIdle look entries up by the same value.
            var chatId = incomingChatStateChangedEventArgs.RequesterId;
            // FirstOrDefault on the dictionary returns a default KeyValuePair when nothing
            // matches, and its null Value is how a missing entry is detected below. A repeated
            // Incoming notification for the same requester therefore reuses the existing request
            // ID and keeps the first stored request instead of adding a second entry.
            var existingEntry = incomingChatRequestStateByRequestId.FirstOrDefault((pair => string.Equals(pair.Value.ChatId, chatId, StringComparison.Ordinal)));
            string requestId;
            if (existingEntry.Value == null)
            {
                // A new GUID string becomes the local request ID that callers later pass to
                // AcceptChatRequest or DeclineChatRequest. The update delegate returns the
                // existing value, so on a key collision the stored state is kept rather than
                // replaced.
                requestId = Guid.NewGuid().ToString();
                incomingChatRequestStateByRequestId.AddOrUpdate(
                    requestId,
                    new IncomingChatRequestState(
                        incomingChatStateChangedEventArgs.Request,
                        chatId
                    ),
                    (k, v) => v
                );
            }
            else
            {
                requestId = existingEntry.Key;
            }

            var chatDisplayNameMetadata = incomingChatStateChangedEventArgs.Metadata.OfType<ChatDisplayNameMetadata>().FirstOrDefault();
            var requesterMessageMetadata = incomingChatStateChangedEventArgs.Metadata.OfType<MessageMetadata>().FirstOrDefault();
            var requesterMessageContent = string.Empty;
            var requesterMessageType = MessageType.Message;
            var displayName = string.Empty;

            // The requester's first message is optional. A formatting failure is only logged, and
            // the request event is still raised with empty content and type Message.
            if (requesterMessageMetadata != null)
            {
                try
                {
                    // The metadata's message is formatted like any received content and must come
                    // back as a LegacyFcfFormattedMessage; its alert flag sets the legacy message
                    // type.
                    var legacyFormattedMessage = (LegacyFcfFormattedMessage) inboundMessageFormatter.Format(requesterMessageMetadata.Message);
                    requesterMessageContent = legacyFormattedMessage.Content;
                    requesterMessageType = legacyFormattedMessage.IsAlert ? MessageType.Alert : MessageType.Message;
                }
                catch (ArgumentNullException e)
                {
                    Logger.Error("Failed to format message when chat with ID '{0}' was incoming due to a null argument. See the exception for details.", e, chatId);
                }
                catch (ArgumentException e)
                {
                    Logger.Error("Failed to format message when chat with ID '{0}' was incoming due to an invalid argument. See the exception for details.", e, chatId);
                }
            }

            // The display name stays empty when no ChatDisplayNameMetadata is present.
            displayName = string.Empty;
            if (chatDisplayNameMetadata != null)
            {
                displayName = chatDisplayNameMetadata.DisplayName;
            }

            // The requester ID fills the first, second and fourth arguments of
            // ChatRequestReceivedEvent and the type is always Private. The local request ID goes
            // last so the receiver can accept or decline with it.
            EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
                new ChatRequestReceivedEvent(
                    incomingChatStateChangedEventArgs.RequesterId,
                    incomingChatStateChangedEventArgs.RequesterId,
                    ChatType.Private,
                    incomingChatStateChangedEventArgs.RequesterId,
                    displayName,
                    requesterMessageContent,
                    requesterMessageType,
                    requestId)));
        }

        /// <summary>
        /// Called when an incoming chat becomes idle.
        /// </summary>
        /// <param name="incomingChatStateChangedEventArgs">The event data.</param>
        private void OnIncomingChatIdle(IncomingChatStateChangedEventArgs incomingChatStateChangedEventArgs)
        {
            // Only a request still pending in the map produces an event. If none exists, or
            // another thread removed it between the lookup and TryRemove, the method returns
            // silently.
            var chatId = incomingChatStateChangedEventArgs.RequesterId;
            var existingEntryForChat = incomingChatRequestStateByRequestId.FirstOrDefault((pair => string.Equals(pair.Value.ChatId, chatId, StringComparison.Ordinal)));
            if (existingEntryForChat.Value == null)
            {
                return;
            }

            if (!incomingChatRequestStateByRequestId.TryRemove(existingEntryForChat.Key, out _))
            {
                return;
            }

            var changeReason = incomingChatStateChangedEventArgs.ChangeReason;
            // CanceledRemotely and AutoAccepted each raise an event carrying the requester ID and
            // the local request ID; any other reason removes the entry without raising an event.
            switch (changeReason)
            {
                case IncomingChatStateChangeReason.CanceledRemotely:
                    EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
                        new ChatRequestCanceledEvent(incomingChatStateChangedEventArgs.RequesterId, existingEntryForChat.Key)));
                    break;
                case IncomingChatStateChangeReason.AutoAccepted:
                    EventUtilities.SafeRaise(this, ref ChatEventAdded, new ChatEventEventArgs<ChatEvent>(
                        new ChatRequestAutoAcceptedEvent(incomingChatStateChangedEventArgs.RequesterId, existingEntryForChat.Key)));
                    break;
            }
        }
    }
}
