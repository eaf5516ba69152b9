using System.Threading;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Provides objects responsible for providing sequence IDs for data transfer messages.
    /// </summary>
    internal sealed class MessageSequenceIdProvider : IMessageSequenceIdProvider
    {
        /// <summary>
        /// Starting at -1 makes the first sequence ID 0. Increments are atomic, so every call gets
        /// a distinct, increasing value until the counter wraps.
        /// </summary>
        private long sequenceId = -1;

        public long GetNextSequenceId()
        {
            return Interlocked.Increment(ref sequenceId);
        }
    }
}
