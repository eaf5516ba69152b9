/*
 * Decorates a connector so that outgoing message content is passed through one transformer before
 * it is delegated. Messages coming back are passed through another transformer. Sends, history
 * fetches, history searches and received-message events all use the inbound transformer.
 * Message-length measurement and sends use the outbound one, so length is measured on the content
 * a send would actually pass on. An ArgumentException from an inbound transformation does not
 * escape as is. It becomes the operation's own exception type, a per-chat search error, or, for
 * received events, a logged error with the event not raised.
 */
namespace CaldaVex.Core.Collaboration.Connectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors.Search;
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// The message transforming connector is a connector decorator that allows transformations to be applied to
    /// outgoing and incoming messages.
    /// </summary>
    public sealed class MessageTransformingConnector : AbstractDecoratorConnector
    {
        /// <summary>
        /// Applied to everything that comes back from the decorated connector: send results, chat
        /// history, search results and received messages.
        /// </summary>
        private readonly IMessageTransformer inboundMessageTransformer;
        /// <summary>
        /// Applied to content before it is sent or measured.
        /// </summary>
        private readonly IMessageContentTransformer outboundMessageContentTransformer;

        /// <summary>
        /// Creates a new instance of the <see cref="MessageTransformingConnector"/>.
        /// </summary>
        /// <param name="shimmableConnector">The connector to decorate and delegate operation to.</param>
        /// <param name="inboundMessageTransformer">The transformer to use to transform inbound messages.</param>
        /// <param name="outboundMessageContentTransformer">The transformer to use to transform outbound messages.</param>
        public MessageTransformingConnector(
            IShimmableConnector shimmableConnector,
            IMessageTransformer inboundMessageTransformer,
            IMessageContentTransformer outboundMessageContentTransformer)
            : base(shimmableConnector, "Message Transforming Connector")
        {
            AssertionHelper.NotNull(inboundMessageTransformer, nameof(inboundMessageTransformer));
            AssertionHelper.NotNull(outboundMessageContentTransformer, nameof(outboundMessageContentTransformer));

            this.inboundMessageTransformer = inboundMessageTransformer;
            this.outboundMessageContentTransformer = outboundMessageContentTransformer;
        }

        /// <summary>
        /// Only the parameter variable is reassigned, so the base measurement sees the same
        /// transformed content that SendMessageAsync would send.
        /// </summary>
        public override int GetMessageLength(ChatType chatType, IMessageContent messageContent)
        {
            messageContent = this.outboundMessageContentTransformer.Transform(messageContent);
            return base.GetMessageLength(chatType, messageContent);
        }

        public override async Task<IMessage> SendMessageAsync(string chatId, IMessageContent message)
        {
            // Outbound transformation happens before delegating. The message the connector returns
            // is then run through the inbound transformer, so callers get it in the same form as
            // received messages.
            message = this.outboundMessageContentTransformer.Transform(message);
            var result = await base.SendMessageAsync(chatId, message);

            try
            {
                return this.inboundMessageTransformer.Transform(result);
            }
            catch (ArgumentException exception)
            {
                // The delegated send has already returned when this runs, so the failure is
                // reported as an incomplete send with reason Unknown. Only ArgumentException is
                // converted; other exception types propagate unchanged.
                throw new MessageSendException(
                    "Could not complete sending the message as the result could not be transformed, see the " +
                    "inner exception for details.",
                    exception,
                    MessageSendFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Same flow as the overload above. The metadata is forwarded to the base call as given and
        /// is not transformed.
        /// </summary>
        public override async Task<IMessage> SendMessageAsync(
            string chatId,
            IMessageContent message,
            IEnumerable<IMessageMetadata> metadata)
        {
            message = this.outboundMessageContentTransformer.Transform(message);
            var result = await base.SendMessageAsync(chatId, message, metadata);

            try
            {
                return this.inboundMessageTransformer.Transform(result);
            }
            catch (ArgumentException exception)
            {
                throw new MessageSendException(
                    "Could not complete sending the message as the result could not be transformed, see the " +
                    "inner exception for details.",
                    exception,
                    MessageSendFailureReason.Unknown);
            }
        }

        public override async Task<IEnumerable<IMessage>> GetChatHistoryAsync(string chatId, int messageCount)
        {
            var messages = await base.GetChatHistoryAsync(chatId, messageCount);

            try
            {
                // ToList forces every message to be transformed here, so an ArgumentException is
                // raised inside this try block rather than later when the caller enumerates. One
                // message that fails to transform fails the whole history request.
                return messages.Select(this.TransformInboundMessage).ToList();
            }
            catch (ArgumentException exception)
            {
                throw new GetChatHistoryException(
                    "Could not get chat history for chat '" + chatId + "' as the messages could " +
                    "not be transformed. See the inner exception for details.",
                    exception,
                    GetChatHistoryFailureReason.Unknown);
            }
        }

        public override async Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchHistoryAsync(
            HistorySearchOptions options,
            IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler,
            CancellationToken cancellationToken)
        {
            // Wraps the caller's progress handler so each notification is transformed before it is
            // reported. A null handler stays null and is passed on as null.
            var forwardingProgressHandler = progressHandler == null
                ? null
                : new SynchronousProgress<QueryProgressNotification<string, HistorySearchResultSet>>(
                    notification => progressHandler.Report(this.TransformSearchHistoryProgress(notification)));

            var result = await base.SearchHistoryAsync(options, forwardingProgressHandler, cancellationToken);
            // The final result gets the same per-chat transformation as the progress
            // notifications.
            return this.TransformSearchHistoryResult(result);
        }

        protected override void OnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventArgs)
        {
            try
            {
                var transformedMessage = this.inboundMessageTransformer.Transform(
                    messageReceivedEventArgs.Message);

                // If the transformer returns the same instance, the original event args are passed
                // on. Otherwise new args are built with the original chat id.
                var transformedEventArgs = ReferenceEquals(
                    messageReceivedEventArgs.Message,
                    transformedMessage)
                    ? messageReceivedEventArgs
                    : new MessageReceivedEventArgs(
                        messageReceivedEventArgs.ChatId,
                        transformedMessage);

                base.OnMessageReceived(sender, transformedEventArgs);
            }
            catch (ArgumentException exception)
            {
                // Any ArgumentException raised in the try block, including one from the base call,
                // ends here and is only logged. When the transform itself fails, subscribers never
                // see the message.
                Logger.Error(
                    "Could not transform message '{0}' received in chat '{1}', see exception for details.",
                    exception,
                    messageReceivedEventArgs.Message,
                    messageReceivedEventArgs.ChatId);
            }
        }

        private IMessage TransformInboundMessage(IMessage message)
        {
            return this.inboundMessageTransformer.Transform(message);
        }

        /// <summary>
        /// Returns a new result set with the same chat id and every message transformed. ToList
        /// forces the work now, so an ArgumentException reaches the per-chat catch of the caller.
        /// </summary>
        private HistorySearchResultSet TransformHistorySearchResultSet(HistorySearchResultSet historySearchResultSet)
        {
            AssertionHelper.NotNull(historySearchResultSet, nameof(historySearchResultSet));

            return new HistorySearchResultSet(
                historySearchResultSet.ChatId,
                historySearchResultSet.Messages.Select(this.TransformInboundMessage).ToList());
        }

        private QueryProgressNotification<string, HistorySearchResultSet> TransformSearchHistoryProgress(
            QueryProgressNotification<string, HistorySearchResultSet> notification)
        {
            // Both dictionaries compare chat ids ignoring case. The original notification's errors
            // are copied first. A chat whose results fail to transform is left out of the values
            // and given an error entry, which replaces any earlier error for that id. Example:
            // values for chats A and B, where B's messages fail, give values containing only A and
            // errors containing the original errors plus B.
            var messagesByChatId = new Dictionary<string, HistorySearchResultSet>(StringComparer.OrdinalIgnoreCase);
            var errorsByChatId = notification.Errors.ToDictionary(
                kvp => kvp.Key,
                kvp => kvp.Value,
                StringComparer.OrdinalIgnoreCase);

            // Each chat is transformed separately, so one chat's failure does not remove the
            // results of the others.
            foreach (var valuePair  in notification.Values)
            {
                try
                {
                    messagesByChatId[valuePair.Key] = this.TransformHistorySearchResultSet(valuePair.Value);
                }
                catch (ArgumentException exception)
                {
                    errorsByChatId[valuePair.Key] = new HistorySearchException(
                        "Could not search history as the inbound results could not be transformed. See the inner" +
                        " exception for details.",
                        exception,
                        SearchFailureReason.Unknown);
                }
            }

            return new QueryProgressNotification<string, HistorySearchResultSet>(messagesByChatId, errorsByChatId);
        }

        /// <summary>
        /// Applies the same per-chat handling as the progress transform to the final result. Global
        /// errors are passed through unchanged.
        /// </summary>
        private IncrementalOperationResult<string, HistorySearchResultSet> TransformSearchHistoryResult(
            IncrementalOperationResult<string, HistorySearchResultSet> originalOperationResult)
        {
            var messagesByChatId = new Dictionary<string, HistorySearchResultSet>(StringComparer.OrdinalIgnoreCase);
            var errorsByChatId = originalOperationResult.Errors.ToDictionary(
                kvp => kvp.Key,
                kvp => kvp.Value,
                StringComparer.OrdinalIgnoreCase);

            foreach (var valuePair in originalOperationResult.Values)
            {
                try
                {
                    messagesByChatId[valuePair.Key] = this.TransformHistorySearchResultSet(valuePair.Value);
                }
                catch (ArgumentException exception)
                {
                    errorsByChatId[valuePair.Key] = new HistorySearchException(
                        "Could not search history as the inbound results could not be transformed. See the inner" +
                        " exception for details.",
                        exception,
                        SearchFailureReason.Unknown);
                }
            }

            return new IncrementalOperationResult<string, HistorySearchResultSet>(
                messagesByChatId,
                errorsByChatId,
                originalOperationResult.GlobalErrors);
        }
    }
}
