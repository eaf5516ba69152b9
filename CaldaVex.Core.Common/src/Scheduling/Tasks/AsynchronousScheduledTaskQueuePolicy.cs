using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="IScheduledTaskQueuePolicy"/> that runs each task inside an execution context.
    /// </summary>
    public sealed class AsynchronousScheduledTaskQueuePolicy : AbstractScheduledTaskQueuePolicy
    {
        private readonly IExecutionContext executionContext;

        /// <summary>
        /// Constructs a new <see cref="AsynchronousScheduledTaskQueuePolicy"/>.
        /// </summary>
        /// <param name="swallowUnhandledExceptions">True to carry on after a task throws, false to end the process.</param>
        /// <param name="unhandledExceptionHandler">Receives each exception a task throws, with the task.</param>
        /// <param name="executionContext">The context the tasks run in.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="unhandledExceptionHandler"/> or <paramref name="executionContext"/> is null.</exception>
        public AsynchronousScheduledTaskQueuePolicy(bool swallowUnhandledExceptions, Action<Exception, ISchedulableTask> unhandledExceptionHandler, IExecutionContext executionContext)
            : base(swallowUnhandledExceptions, unhandledExceptionHandler)
        {
            AssertionHelper.NotNull(executionContext, nameof(executionContext));

            this.executionContext = executionContext;
        }

        private protected override void DoRunTask(ISchedulableTask task)
        {
            executionContext.Run(t => t.Run(), task);
        }
    }
}
