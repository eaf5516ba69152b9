using System;

namespace CaldaVex.Core.Common.Runtime
{
    /// <summary>
    /// A context that callbacks (for example from a communications platform) are run in.
    /// </summary>
    public interface IExecutionContext
    {
        /// <summary>
        /// Runs an action in the context.
        /// </summary>
        /// <typeparam name="TState">The type of the state handed to the action.</typeparam>
        /// <param name="action">The action.</param>
        /// <param name="state">The state handed to the action.</param>
        void Run<TState>(Action<TState> action, TState state);

        /// <summary>
        /// Runs a function in the context and returns its result once it has run.
        /// </summary>
        /// <typeparam name="TState">The type of the state handed to the function.</typeparam>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="function">The function.</param>
        /// <param name="state">The state handed to the function.</param>
        /// <returns>The result of the function.</returns>
        TResult Run<TState, TResult>(Func<TState, TResult> function, TState state);
    }
}
