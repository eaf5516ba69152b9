/*
 * Immutable chat message with plain and RTF content, sender, id, timestamp and alert flag.
 * Formatted parts are held as a Lazy, so building them waits until Value is first read. Anything
 * that factory throws surfaces there rather than at construction. No argument is validated.
 */
using System;
using System.Collections.ObjectModel;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedChatMessage
    {
        #region Constructors

        public WrappedChatMessage(string messageContent, string messageRtfContent, Lazy<ReadOnlyCollection<IWrappedMessagePart>> formattedMessageParts, bool isAlert, DateTime timestamp, Uri senderId, long messageId)
        {
            this.FormattedMessageParts = formattedMessageParts;
            this.IsAlert = isAlert;
            this.Timestamp = timestamp;
            this.SenderId = senderId;
            this.MessageId = messageId;
            this.MessageContent = messageContent;
            this.MessageRtfContent = messageRtfContent;
        }

        #endregion

        #region Properties

        public Uri SenderId { get; }

        public long MessageId { get; }

        public bool IsAlert { get; }

        public DateTime Timestamp { get; }

        public string MessageContent { get; }

        public string MessageRtfContent { get; }

        public Lazy<ReadOnlyCollection<IWrappedMessagePart>> FormattedMessageParts { get; }

        #endregion
    }
}
