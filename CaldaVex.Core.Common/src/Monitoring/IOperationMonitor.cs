using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// Runs operations while timing and counting them.
    /// </summary>
    public interface IOperationMonitor
    {
        /// <summary>
        /// Runs <paramref name="operation"/> with <paramref name="state"/>, recording its time and outcome.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="state">The state handed to the operation.</param>
        /// <returns>The operation's task, passed through unchanged.</returns>
        Task<TResult> ExecuteAsync<TState, TResult>(Func<TState, Task<TResult>> operation, TState state);
    }
}
