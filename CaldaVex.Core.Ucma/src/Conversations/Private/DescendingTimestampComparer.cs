namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using System;
    using System.Collections.Generic;
    using CaldaVex.Core.Common.Collections;

    /// <summary>
    ///     Comparer used to sort messages by their timestamp in descending order.
    /// </summary>
    internal sealed class DescendingTimestampComparer : ComparisonComparer<TimestampUcmaConversationSortingKey>
    {
        /// <summary>
        ///     Instantiates a new instance of the <see cref="DescendingTimestampComparer"/> class.
        /// </summary>
        public DescendingTimestampComparer()
            : base(DescendedTimestampCompare)
        {
        }

        /// <summary>
        /// Newest first; equal timestamps are ordered by descending absolute index, so a later
        /// message with the same timestamp comes first.
        /// </summary>
        private static int DescendedTimestampCompare(TimestampUcmaConversationSortingKey x, TimestampUcmaConversationSortingKey y)
        {
            var result = Comparer<DateTimeOffset>.Default
                .Compare(x.Timestamp, y.Timestamp);
            if (0 == result)
            {
                result = Comparer<int>.Default.Compare(x.AbsoluteIndex, y.AbsoluteIndex);
            }

            // Negating reverses the order; the inner comparers return small values, so negating
            // them cannot overflow.
            return 0 - result;
        }
    }
}
