namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// A dependency resolver whose dependency is published by whoever holds it.
    /// </summary>
    /// <typeparam name="T">The type of the dependency.</typeparam>
    public sealed class SimpleDependencyResolver<T> : AbstractDependencyResolver<T>
    {
        /// <summary>
        /// Publishes the dependency.
        /// </summary>
        /// <param name="dependency">The dependency.</param>
        public void PublishDependency(T dependency)
        {
            Dependency = dependency;
        }
    }
}
