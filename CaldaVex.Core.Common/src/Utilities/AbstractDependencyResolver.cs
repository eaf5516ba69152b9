using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Base of dependency resolvers: setting <see cref="Dependency"/> publishes it, completes
    /// <see cref="Promise"/> (once) and raises <see cref="DependencyAvailable"/>.
    /// </summary>
    /// <typeparam name="T">The type of the dependency.</typeparam>
    public abstract class AbstractDependencyResolver<T> : IDependencyResolver<T>
    {
        private readonly TaskCompletionSource<bool> promiseTaskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        private T dependency;

        /// <inheritdoc/>
        public event EventHandler<EventArgs> DependencyAvailable;

        /// <summary>
        /// Gets the dependency, or publishes it.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when a null dependency is set.</exception>
        public T Dependency
        {
            get => dependency;
            protected set
            {
                AssertionHelper.NotNull(value, nameof(value));

                // The dependency is set before the promise completes and the event is raised, so
                // that waiting callers and handlers can read it.
                dependency = value;
                promiseTaskCompletionSource.TrySetResult(true);
                EventUtilities.SafeRaise(this, ref DependencyAvailable, EventArgs.Empty);
            }
        }

        /// <inheritdoc/>
        public Task Promise => promiseTaskCompletionSource.Task;

        public override string ToString()
        {
            return "[" + GetType().Name + ": Dependency='" + dependency + "']";
        }
    }
}
