using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="Scheduling.IEventRaisingQueue"/> that raises each event as a task of a task queue.
    /// </summary>
    public sealed class RaiseEventTaskQueue : Scheduling.IEventRaisingQueue
    {
        private readonly ScheduledTaskQueue scheduledTaskQueue;

        /// <summary>
        /// Constructs a new <see cref="RaiseEventTaskQueue"/>.
        /// </summary>
        /// <param name="scheduledTaskQueue">The queue that raises the events.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="scheduledTaskQueue"/> is null.</exception>
        public RaiseEventTaskQueue(ScheduledTaskQueue scheduledTaskQueue)
        {
            AssertionHelper.NotNull(scheduledTaskQueue, nameof(scheduledTaskQueue));

            this.scheduledTaskQueue = scheduledTaskQueue;
        }

        /// <see cref="Scheduling.IEventRaisingQueue.IsRunning"/>
        public bool IsRunning => scheduledTaskQueue.IsRunning;

        /// <see cref="Scheduling.IEventRaisingQueue.Length"/>
        public int Length => scheduledTaskQueue.Length;

        /// <see cref="Scheduling.IEventRaisingQueue.Start"/>
        public void Start()
        {
            scheduledTaskQueue.Start();
        }

        /// <see cref="Scheduling.IEventRaisingQueue.Enqueue{TEventArgs}"/>
        public void Enqueue<TEventArgs>(object sender, Func<EventHandler<TEventArgs>> eventHandlerGetter, TEventArgs eventArgs)
        {
            AssertionHelper.NotNull(eventHandlerGetter, nameof(eventHandlerGetter));

            scheduledTaskQueue.Enqueue(new SchedulableActionTask("Raise event with arguments '" + eventArgs + "'", () => EventUtilities.SafeRaise(sender, eventHandlerGetter(), eventArgs)));
        }

        /// <summary>
        /// Drops the events not yet raised and stops raising.
        /// </summary>
        public void Dispose()
        {
            scheduledTaskQueue.Dispose();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Raise Event Task Queue: Queue='{scheduledTaskQueue}']";
        }
    }
}
