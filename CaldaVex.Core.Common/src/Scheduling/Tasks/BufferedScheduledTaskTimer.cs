using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="IScheduledTaskTimer"/> over another timer that never lets its task overlap itself: a schedule
    /// made while the task runs gives one more run once it has finished.
    /// </summary>
    internal sealed class BufferedScheduledTaskTimer : IScheduledTaskTimer
    {
        private readonly object runLock = new object();
        private readonly IScheduledTaskTimer innerTimer;
        private ISchedulableTask task;
        private bool isRunning;
        private bool isRescheduleRequested;

        internal BufferedScheduledTaskTimer(IScheduledTaskTimer innerTimer)
        {
            AssertionHelper.NotNull(innerTimer, nameof(innerTimer));

            this.innerTimer = innerTimer;
            innerTimer.SetTask(new BufferingTask(this));
        }

        public void SetTask(ISchedulableTask task)
        {
            AssertionHelper.NotNull(task, nameof(task));

            lock (runLock)
            {
                this.task = task;
            }
        }

        public void Schedule()
        {
            lock (runLock)
            {
                if (isRunning)
                {
                    isRescheduleRequested = true;
                    return;
                }
            }

            innerTimer.Schedule();
        }

        public void Dispose()
        {
            innerTimer.Dispose();
        }

        public override string ToString()
        {
            return $"[Buffered Scheduled Task Timer: Inner Timer='{innerTimer}']";
        }

        private bool RunTask()
        {
            ISchedulableTask currentTask;
            lock (runLock)
            {
                isRunning = true;
                currentTask = task;
            }

            try
            {
                return currentTask == null || currentTask.Run();
            }
            finally
            {
                bool reschedule;
                lock (runLock)
                {
                    isRunning = false;
                    reschedule = isRescheduleRequested;
                    isRescheduleRequested = false;
                }

                if (reschedule)
                {
                    innerTimer.Schedule();
                }
            }
        }

        private sealed class BufferingTask : ISchedulableTask
        {
            private readonly BufferedScheduledTaskTimer timer;

            internal BufferingTask(BufferedScheduledTaskTimer timer)
            {
                this.timer = timer;
            }

            public bool Run()
            {
                return timer.RunTask();
            }

            public override string ToString()
            {
                return timer.task?.ToString() ?? "[No Task]";
            }
        }
    }
}
