using CaldaVex.Core.Common.Monitoring;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// Counts, in memory, the operations under way under a throttle policy.
    /// </summary>
    public sealed class ConcurrentOperationsCounter : InMemoryCounter
    {
        /// <summary>
        /// Constructs a new <see cref="ConcurrentOperationsCounter"/> at zero.
        /// </summary>
        public ConcurrentOperationsCounter() : base("Concurrent Operations")
        {
        }
    }
}
