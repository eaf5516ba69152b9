/*
 * An immutable message value holding an id, a sender id, content, a timestamp and a metadata
 * sequence. Every reference argument is null-checked. Equality compares all five values, and the
 * hash feeds the same five into HashCodeBuilder.
 */
using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    /// <summary>
    /// Default IMessage implementation.
    /// </summary>
    public sealed class Message : IMessage
    {
        /// <summary>
        /// Supplies an empty metadata sequence, so a message built without metadata still meets the
        /// full constructor's non-null rule.
        /// </summary>
        public Message(IMessageId id, string senderId, IMessageContent content, DateTimeOffset timestamp)
            : this(id, senderId, content, timestamp, Enumerable.Empty<IMessageMetadata>())
        {
        }

        public Message(IMessageId id, string senderId, IMessageContent content, DateTimeOffset timestamp, IEnumerable<IMessageMetadata> metadata)
        {
            AssertionHelper.NotNull(id, "id");
            AssertionHelper.NotNull(senderId, "senderId");
            AssertionHelper.NotNull(content, "content");
            AssertionHelper.NotNull(metadata, "metadata");

            Id = id;
            Content = content;
            Timestamp = timestamp;
            SenderId = senderId;
            MessageMetadata = metadata;
        }

        public string SenderId { get; }
        public IMessageContent Content { get; }
        public IMessageId Id { get; }
        public DateTimeOffset Timestamp { get; }
        public IEnumerable<IMessageMetadata> MessageMetadata { get; }

        /// <summary>
        /// Timestamps are compared with DateTimeOffset.Equals, which compares instants: 12:00 at
        /// offset +00:00 equals 14:00 at offset +02:00.
        /// </summary>
        public bool Equals(IMessage other)
        {
            Message m = other as Message;
            // Only another Message can be equal. The id and content use their own Equals, and the
            // sender id is compared ordinally. Metadata matches when it is the same object, which
            // skips enumeration, or when it holds equal items in the same order.
            return m != null &&
                   Id.Equals(m.Id) &&
                   Content.Equals(m.Content) &&
                   SenderId.Equals(m.SenderId, StringComparison.Ordinal) &&
                   Timestamp.Equals(m.Timestamp) &&
                   (this.MessageMetadata == other.MessageMetadata || this.MessageMetadata.SequenceEqual(other.MessageMetadata));
        }

        public override bool Equals(object obj)
        {
            Message m = obj as Message;
            return this.Equals(m);
        }

        public override int GetHashCode()
        {
            // The metadata sequence is passed as one item, not item by item.
            return new HashCodeBuilder()
                .AddItems(Id, Content, SenderId, Timestamp, MessageMetadata)
                .Result;
        }

        public override string ToString()
        {
            return $"[Message: ID='{Id}', SenderID='{SenderId}', Timestamp='{Timestamp}', Content='{Content}, Metadata='{MessageMetadata}']";
        }
    }
}
