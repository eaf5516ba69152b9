/*
 * Gives group message IDs a shared identity made of an ordering number and a timestamp, both fixed
 * at construction. Hashing and sorting use both values, while equality is left to each derived
 * type.
 */
namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using System;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;








    internal abstract class BaseGroupMessageId : IMessageId
    {
        protected BaseGroupMessageId(long orderingId, DateTimeOffset timestamp)
        {
            this.OrderingId = orderingId;
            this.Timestamp = timestamp;
        }


        public long OrderingId { get; }

        public DateTimeOffset Timestamp { get; }


        public override int GetHashCode()
        {
            return new HashCodeBuilder().AddItems(this.OrderingId, this.Timestamp).Result;
        }

        public override bool Equals(object obj)
        {
            var other = obj as BaseGroupMessageId;

            // A null argument, or one that isn't a BaseGroupMessageId, reaches the abstract
            // overload as null, so the derived type decides the result.
            return this.Equals(other);
        }

        public abstract bool Equals(IMessageId other);

        public virtual int CompareTo(IMessageId other)
        {
            AssertionHelper.NotNull(other, "other");

            var otherNetMessageId = other as BaseGroupMessageId;

            if (otherNetMessageId == null)
            {
                throw new ArgumentException($"Cannot compare this instance '{this.GetType()}' to message ID of unrecognized type '{other.GetType()}'.");
            }

            // Timestamp decides first and the ordering number only breaks ties, so (5, 10:00)
            // sorts before (2, 10:01).
            int timestampComparison = this.Timestamp.CompareTo(otherNetMessageId.Timestamp);

            if (timestampComparison != 0)
            {
                return timestampComparison;
            }

            return this.OrderingId.CompareTo(otherNetMessageId.OrderingId);
        }
    }
}
