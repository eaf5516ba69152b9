using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Tracks the scopes in which a resource is used, so that the resource can be released only once
    /// every scope has ended.
    /// </summary>
    public interface IScopeBasedAccessManager : IDisposable
    {
        /// <summary>
        /// Opens a scope of access; disposing it ends the scope.
        /// </summary>
        /// <param name="purpose">Describes what the access is for.</param>
        /// <returns>The scope.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the manager is draining.</exception>
        /// <exception cref="ObjectDisposedException">Thrown when the manager has been disposed.</exception>
        IDisposable CreateScope(string purpose);

        /// <summary>
        /// Stops new scopes from being opened and waits for the open ones to end.
        /// </summary>
        /// <returns>A task that completes when no scope is open.</returns>
        Task DrainAsync();
    }
}
