using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Base of the task queue policies: an exception thrown by a task goes to the handler; then, unless exceptions are
    /// swallowed, it is rethrown on a thread of its own, which ends the process.
    /// </summary>
    public abstract class AbstractScheduledTaskQueuePolicy : IScheduledTaskQueuePolicy
    {
        private readonly bool swallowUnhandledExceptions;
        private readonly Action<Exception, ISchedulableTask> unhandledExceptionHandler;

        private protected AbstractScheduledTaskQueuePolicy(bool swallowUnhandledExceptions, Action<Exception, ISchedulableTask> unhandledExceptionHandler)
        {
            AssertionHelper.NotNull(unhandledExceptionHandler, nameof(unhandledExceptionHandler));

            this.swallowUnhandledExceptions = swallowUnhandledExceptions;
            this.unhandledExceptionHandler = unhandledExceptionHandler;
        }

        /// <see cref="IScheduledTaskQueuePolicy.RunTask"/>
        public void RunTask(ISchedulableTask task)
        {
            AssertionHelper.NotNull(task, nameof(task));

            try
            {
                DoRunTask(task);
            }
            catch (Exception exception)
            {
                unhandledExceptionHandler(exception, task);
                if (!swallowUnhandledExceptions || ExceptionHelper.IsCriticalException(exception))
                {
                    ExceptionDispatchInfo exceptionDispatchInfo = ExceptionDispatchInfo.Capture(exception);
                    new Thread(exceptionDispatchInfo.Throw).Start();
                }
            }
        }

        private protected abstract void DoRunTask(ISchedulableTask task);
    }
}
