using System.Threading;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// A <see cref="SynchronizationContext"/> whose posted work runs as tasks of a task queue, so all of it runs one
    /// piece at a time, in order; while a piece runs this is the current context, so continuations come back here.
    /// </summary>
    public sealed class ScheduledTaskQueueSynchronizationContext : SynchronizationContext
    {
        private readonly IScheduledTaskQueue scheduledTaskQueue;

        /// <summary>
        /// Constructs a new <see cref="ScheduledTaskQueueSynchronizationContext"/> and starts its queue.
        /// </summary>
        /// <param name="scheduledTaskQueue">The queue that runs the work.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="scheduledTaskQueue"/> is null.</exception>
        public ScheduledTaskQueueSynchronizationContext(IScheduledTaskQueue scheduledTaskQueue)
        {
            AssertionHelper.NotNull(scheduledTaskQueue, nameof(scheduledTaskQueue));

            this.scheduledTaskQueue = scheduledTaskQueue;
            scheduledTaskQueue.Start();
        }

        /// <summary>
        /// Queues <paramref name="callback"/> to run on the queue.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state)
        {
            AssertionHelper.NotNull(callback, nameof(callback));

            scheduledTaskQueue.Enqueue(new SchedulableActionTask("Synchronization context callback", () => RunInContext(callback, state)));
        }

        /// <summary>
        /// Runs <paramref name="callback"/> on the queue and waits for it; on the queue's own work it runs at once.
        /// </summary>
        public override void Send(SendOrPostCallback callback, object state)
        {
            AssertionHelper.NotNull(callback, nameof(callback));

            if (Current == this)
            {
                callback(state);
                return;
            }

            using (var completedEvent = new ManualResetEventSlim())
            {
                scheduledTaskQueue.Enqueue(new SchedulableActionTask("Synchronization context callback", () =>
                {
                    try
                    {
                        RunInContext(callback, state);
                    }
                    finally
                    {
                        completedEvent.Set();
                    }
                }));
                completedEvent.Wait();
            }
        }

        /// <summary>
        /// Returns this context: its copies share the one queue.
        /// </summary>
        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        private void RunInContext(SendOrPostCallback callback, object state)
        {
            SynchronizationContext previousContext = Current;
            SetSynchronizationContext(this);
            try
            {
                callback(state);
            }
            finally
            {
                SetSynchronizationContext(previousContext);
            }
        }
    }
}
