using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Represents an identifier of an instant message.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "info", Justification = "Type is a constant, camelCase format")]
    [SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes", Justification = "The Equals method is aware of ID differences for comparison (no usage at the moment).")]
    internal sealed class InstantMessageId : IMessageId
    {
        /// <summary>
        /// Constructs the message ID.
        /// </summary>
        /// <param name="timestamp">The timestamp of the message info.</param>
        /// <param name="orderingId">The ordering ID of the message.</param>
        /// <param name="messageId">The explicit message ID attached to the message - typically user-generated.</param>
        /// <param name="sequenceId">An optional sequence ID as opposed to the ordering ID. </param>
        public InstantMessageId(DateTimeOffset timestamp, long orderingId, string messageId, long sequenceId)
        {
            Timestamp = timestamp;
            MessageId = messageId;
            OrderingId = orderingId;
            SequenceId = sequenceId;
        }

        /// <inheritdoc />
        public string MessageId { get; }

        /// <inheritdoc />
        public DateTimeOffset Timestamp { get; }

        /// <inheritdoc />
        public long OrderingId { get; }

        /// <inheritdoc />
        public long SequenceId { get; }

        /// <inheritdoc />
        public bool Equals(IMessageId other)
        {
            // An ID of another IMessageId type, or a null one, is never equal, so the result stays
            // symmetric with the override of Equals(object).
            var idToCompare = other as InstantMessageId;
            if (idToCompare == null)
            {
                // In production, these are never equal if of different type.
                return false;
            }

            // Null and empty message IDs are both treated as "not set".
            var hasCallerMessageId = !string.IsNullOrEmpty(MessageId);
            var hasRhsMessageId = !string.IsNullOrEmpty(idToCompare.MessageId);
            
            // If one is set and the other isn't, they're not equal
            if (hasCallerMessageId ^ hasRhsMessageId)
            {
                return false;
            }

            // If they're both set, check to see if they're the same
            if (hasCallerMessageId)
            {
                // An explicit message ID decides equality alone; the timestamp and the ordering
                // and sequence IDs are ignored.
                return string.Equals(MessageId, idToCompare.MessageId, StringComparison.Ordinal);
            }

            // If we don't have a sequence ID in either item - typically comparing with self or the caching id tracker.
            return idToCompare.SequenceId == 0 || SequenceId == 0
                ? Timestamp.Equals(idToCompare.Timestamp) && OrderingId == idToCompare.OrderingId
                : Timestamp.Equals(idToCompare.Timestamp) && SequenceId == idToCompare.SequenceId;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as InstantMessageId);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            if (!string.IsNullOrEmpty(MessageId))
            {
                // The hash is case-insensitive while Equals compares ordinally, which still keeps
                // equal IDs on equal hashes.
                return MessageId.ToLower(CultureInfo.InvariantCulture).GetHashCode();
            }

            // Equals always compares the timestamp, while the ordering or sequence ID it uses
            // depends on both IDs, so only the timestamp goes into the hash.
            return Timestamp.GetHashCode();
        }

        /// <inheritdoc />
        public int CompareTo(IMessageId other)
        {
            // Throws for a null argument instead of ordering null first.
            AssertionHelper.NotNull(other, "other");
            var idToCompare = other as InstantMessageId;
            if (idToCompare == null)
            {
                throw new ArgumentException(string.Format("Cannot compare this instance '{0}' to message ID of different type '{1}'.", GetType(), other.GetType()));
            }

            // Order is timestamp, then sequence ID, then ordering ID, then message ID. For
            // example, two messages at the same time with sequence IDs 3 and 5 sort 3 first
            // whatever their ordering IDs are.
            var timestampComparison = Timestamp.CompareTo(idToCompare.Timestamp);
            if (timestampComparison != 0)
            {
                return timestampComparison;
            }
            
            var sequenceComparison = SequenceId.CompareTo(idToCompare.SequenceId);
            if (sequenceComparison != 0)
            {
                return sequenceComparison;
            }
            
            var orderingComparison = OrderingId.CompareTo(idToCompare.OrderingId);
            if (orderingComparison != 0)
            {
                return orderingComparison;
            }

            // CompareOrdinal puts a null MessageId before any non-null one.
            return string.CompareOrdinal(MessageId, idToCompare.MessageId);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format("[Instant Message ID: Timestamp='{0}', Ordering ID='{1}', Message ID='{2}', Sequence ID='{3}']", Timestamp, OrderingId, MessageId, SequenceId);
        }
    }
}
