using System.Collections.Generic;
using System.Threading;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="IScheduledTaskQueue"/> that runs its tasks one at a time, in order, on a thread pool thread, each
    /// as its policy says. Tasks wait until <see cref="Start"/>; after <see cref="Dispose"/> waiting and new tasks are dropped.
    /// </summary>
    public sealed class ScheduledTaskQueue : IScheduledTaskQueue
    {
        private readonly object queueLock = new object();
        private readonly Queue<ISchedulableTask> tasks = new Queue<ISchedulableTask>();
        private readonly IScheduledTaskQueuePolicy policy;
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(ScheduledTaskQueue));
        private bool isStarted;
        private bool isDraining;

        /// <summary>
        /// Constructs a new <see cref="ScheduledTaskQueue"/>.
        /// </summary>
        /// <param name="policy">Runs each task.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="policy"/> is null.</exception>
        public ScheduledTaskQueue(IScheduledTaskQueuePolicy policy)
        {
            AssertionHelper.NotNull(policy, nameof(policy));

            this.policy = policy;
        }

        /// <summary>
        /// Gets a value indicating whether the queue has been started and not yet disposed.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                lock (queueLock)
                {
                    return isStarted && !disposalFlag.IsSet;
                }
            }
        }

        /// <summary>
        /// Gets the number of tasks waiting to run.
        /// </summary>
        public int Length
        {
            get
            {
                lock (queueLock)
                {
                    return tasks.Count;
                }
            }
        }

        /// <see cref="IScheduledTaskQueue.Start"/>
        public void Start()
        {
            lock (queueLock)
            {
                disposalFlag.AssertNotDisposed("Cannot start the task queue as it has been disposed.");
                isStarted = true;
            }

            StartDraining();
        }

        /// <see cref="IScheduledTaskQueue.Enqueue"/>
        public void Enqueue(ISchedulableTask task)
        {
            AssertionHelper.NotNull(task, nameof(task));

            lock (queueLock)
            {
                if (disposalFlag.IsSet)
                {
                    Logger.Verbose("Dropping task '{0}' as the task queue has been disposed.", task);
                    return;
                }

                tasks.Enqueue(task);
            }

            StartDraining();
        }

        /// <summary>
        /// Drops the waiting tasks and stops running tasks.
        /// </summary>
        public void Dispose()
        {
            lock (queueLock)
            {
                if (disposalFlag.TrySet())
                {
                    tasks.Clear();
                }
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Scheduled Task Queue: Length='{Length}', Running='{IsRunning}']";
        }

        private void StartDraining()
        {
            lock (queueLock)
            {
                if (!isStarted || isDraining || tasks.Count == 0 || disposalFlag.IsSet)
                {
                    return;
                }

                isDraining = true;
            }

            ThreadPool.QueueUserWorkItem(_ => Drain());
        }

        private void Drain()
        {
            while (true)
            {
                ISchedulableTask task;
                lock (queueLock)
                {
                    if (tasks.Count == 0 || disposalFlag.IsSet)
                    {
                        isDraining = false;
                        return;
                    }

                    task = tasks.Dequeue();
                }

                policy.RunTask(task);
            }
        }
    }
}
