using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling
{
    /// <summary>
    /// Runs work at once on the thread pool, inside the execution context chosen by its policy.
    /// </summary>
    public sealed class ThreadPoolNativeImmediateScheduler
    {
        private readonly StaticNativeExecutionContextPolicy executionContextPolicy;

        /// <summary>
        /// Constructs a new <see cref="ThreadPoolNativeImmediateScheduler"/>.
        /// </summary>
        /// <param name="executionContextPolicy">Chooses the execution context of the work.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="executionContextPolicy"/> is null.</exception>
        public ThreadPoolNativeImmediateScheduler(StaticNativeExecutionContextPolicy executionContextPolicy)
        {
            AssertionHelper.NotNull(executionContextPolicy, nameof(executionContextPolicy));

            this.executionContextPolicy = executionContextPolicy;
        }

        /// <summary>
        /// Runs <paramref name="function"/> with <paramref name="state"/> on the thread pool.
        /// </summary>
        /// <returns>A task with the function's result, or that fails as the function does.</returns>
        public Task<TResult> ScheduleAsync<TResult>(Func<object, TResult> function, object state)
        {
            AssertionHelper.NotNull(function, nameof(function));

            IExecutionContext executionContext = executionContextPolicy.ExecutionContext;
            return Task.Run(() => executionContext.Run(function, state));
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Thread Pool Native Immediate Scheduler: Policy='{executionContextPolicy}']";
        }
    }
}
