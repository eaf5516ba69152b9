using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling
{
    /// <summary>
    /// An <see cref="ISchedulerService"/> that runs work through its immediate scheduler and waits out delays on its
    /// first timer wheel, or on a system timer when it has none.
    /// </summary>
    public sealed class SchedulerService : ISchedulerService
    {
        private static readonly Lazy<SchedulerService> DefaultInstance = new Lazy<SchedulerService>(() => new SchedulerService(Enumerable.Empty<ITimerWheel>(), new ThreadPoolNativeImmediateScheduler(new StaticNativeExecutionContextPolicy(new EmptyExecutionContext()))));

        private readonly ITimerWheel timerWheel;
        private readonly ThreadPoolNativeImmediateScheduler immediateScheduler;

        /// <summary>
        /// Constructs a new <see cref="SchedulerService"/>.
        /// </summary>
        /// <param name="timerWheels">The timer wheels; the first one, if any, waits out delays.</param>
        /// <param name="immediateScheduler">Runs the work.</param>
        /// <exception cref="ArgumentNullException">Thrown if any parameter is null.</exception>
        public SchedulerService(IEnumerable<ITimerWheel> timerWheels, ThreadPoolNativeImmediateScheduler immediateScheduler)
        {
            AssertionHelper.NotNull(timerWheels, nameof(timerWheels));
            AssertionHelper.NotNull(immediateScheduler, nameof(immediateScheduler));

            timerWheel = timerWheels.FirstOrDefault();
            this.immediateScheduler = immediateScheduler;
        }

        /// <summary>
        /// Gets the service used by timers that are not given one: thread pool work with no execution context.
        /// </summary>
        internal static SchedulerService Default => DefaultInstance.Value;

        /// <see cref="ISchedulerService.ScheduleAsync(Action{object}, object)"/>
        public Task ScheduleAsync(Action<object> action, object state = null)
        {
            AssertionHelper.NotNull(action, nameof(action));

            return immediateScheduler.ScheduleAsync<object>(s =>
            {
                action(s);
                return null;
            }, state);
        }

        /// <see cref="ISchedulerService.ScheduleAsync{TResult}(Func{object, TResult}, object)"/>
        public Task<TResult> ScheduleAsync<TResult>(Func<object, TResult> function, object state = null)
        {
            AssertionHelper.NotNull(function, nameof(function));

            return immediateScheduler.ScheduleAsync(function, state);
        }

        /// <see cref="ISchedulerService.Schedule"/>
        public void Schedule(TimeSpan delay, Action<object> action, object state, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(action, nameof(action));

            Action callback = () => RunDelayed(action, state, cancellationToken);
            if (timerWheel != null)
            {
                timerWheel.Schedule(delay, callback, cancellationToken);
                return;
            }

            Task.Delay(delay < TimeSpan.Zero ? TimeSpan.Zero : delay, cancellationToken).ContinueWith(delayTask =>
            {
                if (!delayTask.IsCanceled)
                {
                    callback();
                }
            }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Scheduler Service: Timer Wheel='{timerWheel}', Immediate Scheduler='{immediateScheduler}']";
        }

        private async void RunDelayed(Action<object> action, object state, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            try
            {
                await ScheduleAsync(action, state);
            }
            catch (Exception exception)
            {
                if (ExceptionHelper.IsCriticalException(exception))
                {
                    throw;
                }

                Logger.Error("An unhandled exception occurred while running delayed work on scheduler service '{0}'. See the exception for details.", exception, this);
            }
        }
    }
}
