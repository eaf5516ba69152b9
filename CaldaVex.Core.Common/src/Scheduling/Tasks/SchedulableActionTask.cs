using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="ISchedulableTask"/> that runs an action and stays scheduled.
    /// </summary>
    public sealed class SchedulableActionTask : ISchedulableTask
    {
        private readonly string name;
        private readonly Action action;

        /// <summary>
        /// Constructs a new <see cref="SchedulableActionTask"/>.
        /// </summary>
        /// <param name="name">The name of the task, for logging.</param>
        /// <param name="action">The work.</param>
        /// <exception cref="ArgumentNullException">Thrown if any parameter is null.</exception>
        public SchedulableActionTask(string name, Action action)
        {
            AssertionHelper.NotNull(name, nameof(name));
            AssertionHelper.NotNull(action, nameof(action));

            this.name = name;
            this.action = action;
        }

        /// <see cref="ISchedulableTask.Run"/>
        public bool Run()
        {
            action();
            return true;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Schedulable Action Task: Name='{name}']";
        }
    }
}
