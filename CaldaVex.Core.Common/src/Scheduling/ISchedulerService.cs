using System;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Scheduling
{
    /// <summary>
    /// Runs work in the background, at once or after a delay.
    /// </summary>
    public interface ISchedulerService
    {
        /// <summary>
        /// Runs <paramref name="action"/> with <paramref name="state"/> in the background.
        /// </summary>
        /// <param name="action">The work.</param>
        /// <param name="state">The state handed to the work.</param>
        /// <returns>A task that completes when the work has run, or fails as it does.</returns>
        Task ScheduleAsync(Action<object> action, object state = null);

        /// <summary>
        /// Runs <paramref name="function"/> with <paramref name="state"/> in the background; work that returns a
        /// task gives a task of that task, which callers unwrap.
        /// </summary>
        /// <param name="function">The work.</param>
        /// <param name="state">The state handed to the work.</param>
        /// <returns>A task with the work's result, or that fails as the work does.</returns>
        Task<TResult> ScheduleAsync<TResult>(Func<object, TResult> function, object state = null);

        /// <summary>
        /// Runs <paramref name="action"/> with <paramref name="state"/> in the background once <paramref name="delay"/>
        /// has passed, unless <paramref name="cancellationToken"/> is cancelled first.
        /// </summary>
        /// <param name="delay">The time to wait.</param>
        /// <param name="action">The work.</param>
        /// <param name="state">The state handed to the work.</param>
        /// <param name="cancellationToken">Cancels the work while it waits.</param>
        void Schedule(TimeSpan delay, Action<object> action, object state, CancellationToken cancellationToken);
    }
}
