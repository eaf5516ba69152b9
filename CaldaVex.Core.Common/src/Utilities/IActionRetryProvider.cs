using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Executes asynchronous actions and retries them when they fail in a way that a retry may cure.
    /// </summary>
    public interface IActionRetryProvider
    {
        /// <summary>
        /// Executes an action, and retries it while it fails with an exception that may be retried.
        /// Before each retry the state is refreshed.
        /// </summary>
        /// <typeparam name="TState">The type of the state handed to the action.</typeparam>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="state">The state handed to the first attempt.</param>
        /// <param name="action">The action.</param>
        /// <param name="shouldRetry">Tells whether an exception of the action may be retried.</param>
        /// <param name="refreshStateAsync">Gives the state for the next attempt from the state of the failed one.</param>
        /// <param name="actionDescription">Describes the action, for the log.</param>
        /// <returns>The result of the first attempt that succeeds.</returns>
        Task<TResult> ExecuteAndRetryAsync<TState, TResult>(TState state, Func<TState, Task<TResult>> action, Func<Exception, bool> shouldRetry, Func<TState, Task<TState>> refreshStateAsync, string actionDescription);
    }
}
