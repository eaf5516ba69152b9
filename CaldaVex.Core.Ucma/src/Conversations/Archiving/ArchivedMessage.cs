/*
 * Holds one message read from stored conversation history. Equality and hashing use the message
 * id, compared case-insensitively, when one is present. Otherwise they use sequence id and
 * timestamp, so duplicates read from different history items collapse into one entry in hash sets.
 * Sender, content type and content must be non-empty, but the message id may be null or empty.
 */
using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    public sealed class ArchivedMessage : IEquatable<ArchivedMessage>
    {
        public ArchivedMessage(string messageId, long orderingId, long sequenceId, DateTimeOffset timestamp, string senderId, string messageContentType, string messageContent, bool isImportant)
        {
            AssertionHelper.NotNullOrEmpty(senderId, "senderId");
            AssertionHelper.NotNullOrEmpty(messageContentType, "messageContentType");
            AssertionHelper.NotNullOrEmpty(messageContent, "messageContent");
            MessageId = messageId;
            OrderingId = orderingId;
            Timestamp = timestamp;
            SenderId = senderId;
            SequenceId = sequenceId;
            MessageContentType = messageContentType;
            MessageContent = messageContent;
            IsImportant = isImportant;
        }

        public DateTimeOffset Timestamp { get; }

        public string SenderId { get; }

        public string MessageContent { get; }

        public bool IsImportant { get; }

        public string MessageId { get; }

        public long SequenceId { get; }

        public string MessageContentType { get; }

        /// <summary>
        /// Assigned while reading, and used only by ArchivedMessageComparer to break ties; it plays
        /// no part in equality.
        /// </summary>
        public long OrderingId { get; }

        public override int GetHashCode()
        {
            // Matches Equals: the id path hashes ignoring case, and a missing or empty id hashes
            // timestamp and sequence id, so equal objects get equal hashes.
            return string.IsNullOrEmpty(MessageId) ? new HashCodeBuilder().AddItems(Timestamp, SequenceId).Result : StringComparer.OrdinalIgnoreCase.GetHashCode(MessageId);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ArchivedMessage);
        }

        public bool Equals(ArchivedMessage other)
        {
            if (other == null)
            {
                return false;
            }

            // A message with an id never equals one without, even if their sequence ids and
            // timestamps match.
            if ((string.IsNullOrEmpty(MessageId) ^ string.IsNullOrEmpty(other.MessageId)))
            {
                return false;
            }
            // Example: ids "Ab1" and "aB1" are equal. With no ids, two messages are equal only
            // when both sequence id and timestamp match.
            return !string.IsNullOrEmpty(MessageId) ? MessageId.Equals(other.MessageId, StringComparison.OrdinalIgnoreCase) : SequenceId == other.SequenceId && Timestamp == other.Timestamp;
        }

        public override string ToString()
        {
            return string.Format("[Archived Message: Message ID='{0}', Ordering ID='{1}', Sequence ID='{2}', Timestamp='{3}', Sender ID='{4}', Message Content Type='{5}', Message Content='{6}', Is Important='{7}']", MessageId ?? "<none>", OrderingId, SequenceId, Timestamp, SenderId, MessageContentType, MessageContent, IsImportant);
        }
    }
}
