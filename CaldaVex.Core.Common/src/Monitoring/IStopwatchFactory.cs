namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// Creates stopwatches.
    /// </summary>
    public interface IStopwatchFactory
    {
        /// <summary>
        /// Creates a new stopwatch that has not started.
        /// </summary>
        IStopwatch Create();
    }
}
