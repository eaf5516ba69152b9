using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Collections;

namespace CaldaVex.Core.Collaboration.Connectors.Ucma
{
    /// <summary>
    /// A <see cref="IComparer{T}"/>, and hence a <see cref="ComparisonComparer{T}"/>, that can be used to compare <see cref="IMessage"/> instances.
    /// It ensures that these message items are ordered by the <see cref="IMessage.Timestamp"/> property and, for items with identical
    /// timestamps, these are then ordered by <see cref="IMessage.Id"/>.
    /// </summary>
    public sealed class MessageTimestampComparer : ComparisonComparer<IMessage>
    {
        /// <summary>
        /// A static and read-only instance of this type.
        /// </summary>
        public static readonly MessageTimestampComparer Instance = new MessageTimestampComparer();


        /// <summary>
        /// The constructor is private, so Instance is the only instance and can be shared.
        /// </summary>
        private MessageTimestampComparer()
            : base(Comparer)
        {
        }


        private static int Comparer(IMessage messageItem1, IMessage messageItem2)
        {
            // Nulls sort before any message, and two nulls compare equal, so lists holding nulls
            // can still be sorted.
            if (messageItem1 == null && messageItem2 == null)
            {
                return 0;
            }
            if (messageItem1 == null)
            {
                return -1;
            }
            if (messageItem2 == null)
            {
                return 1;
            }

            // Order by the ID if the timestamps match.
            var timestampComparisonResult = messageItem1.Timestamp.CompareTo(messageItem2.Timestamp);
            if (timestampComparisonResult == 0)
            {
                // A tie on timestamp falls back to the ID, so messages with the same timestamp get
                // a repeatable order that does not depend on input order.
                return messageItem1.Id.CompareTo(messageItem2.Id);
            }

            return timestampComparisonResult;
        }
    }
}
