using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// An <see cref="IOperationMonitor"/> that, for each operation, sets the last time counter to its time in
    /// milliseconds, adds that time to the average counter and one to its base, counts the call, and counts it as
    /// failed when it throws.
    /// </summary>
    public sealed class OperationMonitor : IOperationMonitor
    {
        private readonly TimedOperationScopeFactory timedOperationScopeFactory;
        private readonly ICounter lastOperationTimeMillisecondsCounter;
        private readonly ICounter averageOperationTimeMillisecondsCounter;
        private readonly ICounter averageOperationTimeMillisecondsBaseCounter;
        private readonly ICounter operationsCounter;
        private readonly ICounter failedOperationsCounter;

        /// <summary>
        /// Constructs a new <see cref="OperationMonitor"/>.
        /// </summary>
        /// <param name="timedOperationScopeFactory">Times the operations.</param>
        /// <param name="lastOperationTimeMillisecondsCounter">Set to the time of the last operation.</param>
        /// <param name="averageOperationTimeMillisecondsCounter">Raised by the time of each operation.</param>
        /// <param name="averageOperationTimeMillisecondsBaseCounter">Raised by one for each timed operation.</param>
        /// <param name="operationsCounter">Raised by one for each operation.</param>
        /// <param name="failedOperationsCounter">Raised by one for each operation that throws.</param>
        /// <exception cref="ArgumentNullException">Thrown if any parameter is null.</exception>
        public OperationMonitor(TimedOperationScopeFactory timedOperationScopeFactory, ICounter lastOperationTimeMillisecondsCounter, ICounter averageOperationTimeMillisecondsCounter, ICounter averageOperationTimeMillisecondsBaseCounter, ICounter operationsCounter, ICounter failedOperationsCounter)
        {
            AssertionHelper.NotNull(timedOperationScopeFactory, nameof(timedOperationScopeFactory));
            AssertionHelper.NotNull(lastOperationTimeMillisecondsCounter, nameof(lastOperationTimeMillisecondsCounter));
            AssertionHelper.NotNull(averageOperationTimeMillisecondsCounter, nameof(averageOperationTimeMillisecondsCounter));
            AssertionHelper.NotNull(averageOperationTimeMillisecondsBaseCounter, nameof(averageOperationTimeMillisecondsBaseCounter));
            AssertionHelper.NotNull(operationsCounter, nameof(operationsCounter));
            AssertionHelper.NotNull(failedOperationsCounter, nameof(failedOperationsCounter));

            this.timedOperationScopeFactory = timedOperationScopeFactory;
            this.lastOperationTimeMillisecondsCounter = lastOperationTimeMillisecondsCounter;
            this.averageOperationTimeMillisecondsCounter = averageOperationTimeMillisecondsCounter;
            this.averageOperationTimeMillisecondsBaseCounter = averageOperationTimeMillisecondsBaseCounter;
            this.operationsCounter = operationsCounter;
            this.failedOperationsCounter = failedOperationsCounter;
        }

        /// <summary>
        /// Gets a monitor that runs operations without recording anything.
        /// </summary>
        public static IOperationMonitor EmptyOperationMonitor { get; } = new OperationMonitor(new TimedOperationScopeFactory(StopwatchFactory.Instance), EmptyCounter.Counter, EmptyCounter.Counter, EmptyCounter.Counter, EmptyCounter.Counter, EmptyCounter.Counter);

        /// <see cref="IOperationMonitor.ExecuteAsync{TState,TResult}"/>
        public async Task<TResult> ExecuteAsync<TState, TResult>(Func<TState, Task<TResult>> operation, TState state)
        {
            AssertionHelper.NotNull(operation, nameof(operation));

            IStopwatch stopwatch = timedOperationScopeFactory.StartScope();
            operationsCounter.Increment();
            try
            {
                return await operation(state);
            }
            catch
            {
                failedOperationsCounter.Increment();
                throw;
            }
            finally
            {
                long elapsedMilliseconds = (long)stopwatch.Stop().TotalMilliseconds;
                lastOperationTimeMillisecondsCounter.RawValue = elapsedMilliseconds;
                averageOperationTimeMillisecondsCounter.Increment(elapsedMilliseconds);
                averageOperationTimeMillisecondsBaseCounter.Increment();
            }
        }
    }
}
