using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Resolves a dependency that becomes available at some point after construction.
    /// </summary>
    /// <typeparam name="T">The type of the dependency.</typeparam>
    public interface IDependencyResolver<out T>
    {
        /// <summary>
        /// Raised each time the dependency is made available.
        /// </summary>
        event EventHandler<EventArgs> DependencyAvailable;

        /// <summary>
        /// Gets the dependency; null (or the default) until it is made available.
        /// </summary>
        T Dependency { get; }

        /// <summary>
        /// Gets a task that completes when the dependency is first made available.
        /// </summary>
        Task Promise { get; }
    }
}
