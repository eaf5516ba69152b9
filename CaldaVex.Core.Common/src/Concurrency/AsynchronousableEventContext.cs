using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Concurrency
{
    /// <summary>
    /// The <see cref="IAsynchronousableEventContext"/> of one raised event: the raiser awaits
    /// <see cref="WaitForCompletionAsync"/> once the handlers have run.
    /// </summary>
    public sealed class AsynchronousableEventContext : IAsynchronousableEventContext
    {
        private readonly object tasksLock = new object();
        private readonly List<Task<object>> tasks = new List<Task<object>>();
        private readonly string description;

        /// <summary>
        /// Constructs a new <see cref="AsynchronousableEventContext"/>.
        /// </summary>
        /// <param name="description">A description of the event, for logging.</param>
        public AsynchronousableEventContext(string description)
        {
            AssertionHelper.NotNull(description, nameof(description));

            this.description = description;
        }

        /// <see cref="IAsynchronousableEventContext.WaitFor"/>
        public void WaitFor(Task<object> task)
        {
            AssertionHelper.NotNull(task, nameof(task));

            lock (tasksLock)
            {
                tasks.Add(task);
            }
        }

        /// <summary>
        /// Completes when every task registered so far has completed; faults if one of them faulted.
        /// </summary>
        public async Task WaitForCompletionAsync()
        {
            Task<object>[] pendingTasks;
            lock (tasksLock)
            {
                pendingTasks = tasks.ToArray();
            }

            Logger.Verbose("Waiting for '{0}' tasks registered by the handlers of event '{1}'.", pendingTasks.Length, description);
            await Task.WhenAll(pendingTasks);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Asynchronousable Event Context: Description='{description}']";
        }
    }
}
