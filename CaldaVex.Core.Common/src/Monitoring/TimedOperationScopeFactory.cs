using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// Starts the stopwatches that time monitored operations.
    /// </summary>
    public sealed class TimedOperationScopeFactory
    {
        private readonly IStopwatchFactory stopwatchFactory;

        /// <summary>
        /// Constructs a new <see cref="TimedOperationScopeFactory"/>.
        /// </summary>
        /// <param name="stopwatchFactory">The factory of the stopwatches.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="stopwatchFactory"/> is null.</exception>
        public TimedOperationScopeFactory(IStopwatchFactory stopwatchFactory)
        {
            AssertionHelper.NotNull(stopwatchFactory, nameof(stopwatchFactory));

            this.stopwatchFactory = stopwatchFactory;
        }

        /// <summary>
        /// Creates a stopwatch and starts it.
        /// </summary>
        public IStopwatch StartScope()
        {
            IStopwatch stopwatch = stopwatchFactory.Create();
            stopwatch.Start();
            return stopwatch;
        }
    }
}
