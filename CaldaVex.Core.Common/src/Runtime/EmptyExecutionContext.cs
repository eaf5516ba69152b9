using System;

namespace CaldaVex.Core.Common.Runtime
{
    /// <summary>
    /// An execution context that adds nothing: it runs the work at once on the calling thread.
    /// </summary>
    public sealed class EmptyExecutionContext : IExecutionContext
    {
        /// <inheritdoc/>
        public void Run<TState>(Action<TState> action, TState state)
        {
            AssertionHelper.NotNull(action, nameof(action));

            action(state);
        }

        /// <inheritdoc/>
        public TResult Run<TState, TResult>(Func<TState, TResult> function, TState state)
        {
            AssertionHelper.NotNull(function, nameof(function));

            return function(state);
        }

        public override string ToString()
        {
            return "[Empty Execution Context]";
        }
    }
}
