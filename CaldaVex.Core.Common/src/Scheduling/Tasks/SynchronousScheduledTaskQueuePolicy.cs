using System;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="IScheduledTaskQueuePolicy"/> that runs each task directly on the queue's thread.
    /// </summary>
    public sealed class SynchronousScheduledTaskQueuePolicy : AbstractScheduledTaskQueuePolicy
    {
        /// <summary>
        /// Constructs a new <see cref="SynchronousScheduledTaskQueuePolicy"/>.
        /// </summary>
        /// <param name="swallowUnhandledExceptions">True to carry on after a task throws, false to end the process.</param>
        /// <param name="unhandledExceptionHandler">Receives each exception a task throws, with the task.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="unhandledExceptionHandler"/> is null.</exception>
        public SynchronousScheduledTaskQueuePolicy(bool swallowUnhandledExceptions, Action<Exception, ISchedulableTask> unhandledExceptionHandler)
            : base(swallowUnhandledExceptions, unhandledExceptionHandler)
        {
        }

        private protected override void DoRunTask(ISchedulableTask task)
        {
            task.Run();
        }
    }
}
