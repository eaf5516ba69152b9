namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// Creates the per-target counters of a targeted throttle policy.
    /// </summary>
    public sealed class ConcurrentOperationsCounterFactory
    {
        /// <summary>
        /// Creates a new counter at zero.
        /// </summary>
        public ConcurrentOperationsCounter CreateCounter()
        {
            return new ConcurrentOperationsCounter();
        }
    }
}
