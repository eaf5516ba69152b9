using System.Threading;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Provides objects responsible for providing ordering IDs for batches of events when dispatching events
    /// to external consumers.
    /// </summary>
    internal sealed class OrderingIdProvider : IOrderingIdProvider
    {
        /// <summary>
        /// Starting at -1 makes the first ID 0. Interlocked keeps concurrent callers from getting
        /// the same ID; once the value reaches long.MaxValue the next increment wraps around to
        /// long.MinValue.
        /// </summary>
        private long orderingId = -1;

        public long GetNextOrderingId()
        {
            return Interlocked.Increment(ref orderingId);
        }
    }
}
