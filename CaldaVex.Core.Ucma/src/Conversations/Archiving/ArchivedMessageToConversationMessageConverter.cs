/*
 * Turns an archived message into a conversation message by formatting its content with the
 * formatter chosen for its content type. The formatted content is marked as alerted when the
 * message is important, and the timestamp is clamped to the given maximum. A formatting failure is
 * logged and yields null, which the history loader filters out.
 */
using System;
using System.Net.Mime;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal sealed class ArchivedMessageToConversationMessageConverter :
        IArchivedMessageConverter
    {
        private readonly IMessageFormatterStrategy<string, IMessageContent> inboundMessageFormatterStrategy;
        /// <summary>
        /// Supplies a fresh ordering id for each converted message; its negated value goes into the
        /// InstantMessageId.
        /// </summary>
        private readonly IOrderingIdProvider orderingIdProvider;
        private readonly IMessageContentAlertifier messageContentAlertifier;

        public ArchivedMessageToConversationMessageConverter(IMessageFormatterStrategy<string, IMessageContent> inboundMessageFormatterStrategy, IOrderingIdProvider orderingIdProvider, IMessageContentAlertifier messageContentAlertifier)
        {
            AssertionHelper.NotNull(inboundMessageFormatterStrategy, "inboundMessageFormatterStrategy");
            AssertionHelper.NotNull(orderingIdProvider, "orderingIdProvider");
            AssertionHelper.NotNull(messageContentAlertifier, "messageContentAlertifier");
            this.inboundMessageFormatterStrategy = inboundMessageFormatterStrategy;
            this.orderingIdProvider = orderingIdProvider;
            this.messageContentAlertifier = messageContentAlertifier;
        }

        public IMessage Convert(ArchivedMessage archivedMessage, DateTimeOffset maximumTimestamp)
        {
            AssertionHelper.NotNull(archivedMessage, "archivedMessage");
            var contentType = new ContentType(archivedMessage.MessageContentType);
            // The formatter is picked from the message's stored MIME content type string.
            IMessageFormatter<string, IMessageContent> messageFormatter = inboundMessageFormatterStrategy.GetFormatter(contentType);

            IMessageContent messageContent;
            try
            {
                messageContent = messageFormatter.Format(archivedMessage.MessageContent);

                // "Important" archived messages should always be shown.
                if (archivedMessage.IsImportant)
                {
                    messageContent = messageContentAlertifier.EnsureAlerted(messageContent);
                }
            }
            catch (ArgumentException exception)
            {
                Logger.Error("Error when formatting the archived message '{0}'. See the exception for details.", exception, archivedMessage);
                return null;
            }

            // Date cannot be in the future.
            DateTimeOffset timestamp = archivedMessage.Timestamp > maximumTimestamp ? maximumTimestamp : archivedMessage.Timestamp;
            // Example: a message stamped one minute after maximumTimestamp gets maximumTimestamp
            // as its time. The same clamped value is used both in the id and as the message time.
            return new Message(new InstantMessageId(timestamp, -orderingIdProvider.GetNextOrderingId(), archivedMessage.MessageId, archivedMessage.SequenceId), archivedMessage.SenderId, messageContent, timestamp);
        }
    }
}
