/*
 * Orders archived messages newest first: the later timestamp comes first, then the higher sequence
 * id. A full tie is settled by the lower ordering id, and nulls sort before any message.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    // Comparer is used in a SortedList. Sorted is from most recent to least recent.
    internal sealed class ArchivedMessageComparer :
        IComparer<ArchivedMessage>
    {
        public int Compare(ArchivedMessage x, ArchivedMessage y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            int comparison = y.Timestamp.CompareTo(x.Timestamp);
            if (comparison != 0)
            {
                return comparison;
            }
            comparison = y.SequenceId.CompareTo(x.SequenceId);
            // Example: with equal timestamps, sequence id 7 comes before 3. With sequence ids also
            // equal, ordering id 2 comes before 5.
            return comparison == 0 ? x.OrderingId.CompareTo(y.OrderingId) : comparison;
        }
    }
}
