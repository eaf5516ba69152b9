using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Tracks open access scopes; once draining starts no new scope opens, and the drain completes
    /// when the last open scope ends.
    /// </summary>
    public sealed class ScopeBasedAccessManager : IScopeBasedAccessManager
    {
        private readonly object syncRoot = new object();
        private readonly AccessScopeFactory accessScopeFactory;
        private readonly string description;
        private readonly HashSet<IDisposable> openScopes = new HashSet<IDisposable>();
        private readonly TaskCompletionSource<bool> drainedTaskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        private bool isDraining;
        private bool isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeBasedAccessManager"/> class.
        /// </summary>
        /// <param name="accessScopeFactory">Creates the scopes.</param>
        /// <param name="description">Describes the manager, for the log.</param>
        public ScopeBasedAccessManager(AccessScopeFactory accessScopeFactory, string description)
        {
            AssertionHelper.NotNull(accessScopeFactory, nameof(accessScopeFactory));
            AssertionHelper.NotNullOrEmpty(description, nameof(description));

            this.accessScopeFactory = accessScopeFactory;
            this.description = description;
        }

        /// <inheritdoc/>
        public IDisposable CreateScope(string purpose)
        {
            lock (syncRoot)
            {
                if (isDisposed)
                {
                    throw new ObjectDisposedException(description, "Cannot create an access scope for '" + purpose + "' as the access manager has been disposed.");
                }

                if (isDraining)
                {
                    throw new InvalidOperationException("Cannot create an access scope for '" + purpose + "' on access manager '" + description + "' as it is draining.");
                }

                IDisposable scope = accessScopeFactory.CreateScope(purpose, OnScopeEnded);
                openScopes.Add(scope);
                Logger.Verbose("Created access scope '{0}' on access manager '{1}'; '{2}' scopes are open.", scope, description, openScopes.Count);
                return scope;
            }
        }

        /// <inheritdoc/>
        public Task DrainAsync()
        {
            lock (syncRoot)
            {
                isDraining = true;
                if (openScopes.Count == 0)
                {
                    drainedTaskCompletionSource.TrySetResult(true);
                }
                else
                {
                    Logger.Verbose("Draining access manager '{0}' with '{1}' open scopes.", description, openScopes.Count);
                }

                return drainedTaskCompletionSource.Task;
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            lock (syncRoot)
            {
                isDisposed = true;
            }
        }

        public override string ToString()
        {
            return description;
        }

        private void OnScopeEnded(IDisposable scope)
        {
            lock (syncRoot)
            {
                openScopes.Remove(scope);
                if (isDraining && openScopes.Count == 0)
                {
                    drainedTaskCompletionSource.TrySetResult(true);
                }
            }
        }
    }
}
