using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency.Tap
{
    /// <summary>
    /// A task together with the state it belongs to.
    /// </summary>
    /// <typeparam name="TState">The type of the state.</typeparam>
    public sealed class TaskStatePair<TState>
    {
        /// <summary>
        /// Constructs a new <see cref="TaskStatePair{TState}"/>.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="state">The state.</param>
        public TaskStatePair(Task task, TState state)
        {
            AssertionHelper.NotNull(task, nameof(task));

            Task = task;
            State = state;
        }

        /// <summary>
        /// Gets the task.
        /// </summary>
        public Task Task { get; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public TState State { get; }
    }

    /// <summary>
    /// A task with a result together with the state it belongs to.
    /// </summary>
    /// <typeparam name="TState">The type of the state.</typeparam>
    /// <typeparam name="TResult">The type of the task's result.</typeparam>
    public sealed class TaskStatePair<TState, TResult>
    {
        /// <summary>
        /// Constructs a new <see cref="TaskStatePair{TState,TResult}"/>.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="state">The state.</param>
        public TaskStatePair(Task<TResult> task, TState state)
        {
            AssertionHelper.NotNull(task, nameof(task));

            Task = task;
            State = state;
        }

        /// <summary>
        /// Gets the task.
        /// </summary>
        public Task<TResult> Task { get; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public TState State { get; }
    }
}
