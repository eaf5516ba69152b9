using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Session;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// An implementation of <see cref="IDependencyResolver{T}"/> - this is the UCMA-specific
    /// resolver for remote user display names and SIP URIs, suitable for use by the
    /// <see cref="UcmaMultipartyChatConnector"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Disposed by Promise completion source.")]
    public sealed class RemoteUserDisplayNameResolver : IDependencyResolver<string>, IDisplayNamePublisher<string>
    {
        /// <summary>
        /// Constructs the dependency resolver.
        /// </summary>
        public RemoteUserDisplayNameResolver()
        {
            // Created once and never reset, so the Promise can complete only one time for the
            // lifetime of this resolver.
            dependencyTaskCompletionSource = new TaskCompletionSource<bool>();
        }

        /// <summary>
        /// Raised when the dependency is available - as promised by the <see cref="Promise"/>.
        /// </summary>
        public event EventHandler<EventArgs> DependencyAvailable;

        /// <summary>
        /// The task that is completed when the dependency has been provided by
        /// sending it using <see cref="Dependency"/>.
        /// </summary>
        public Task Promise
        {
            get { return dependencyTaskCompletionSource.Task; }
        }

        /// <summary>
        /// An alias for <see cref="Dependency"/>.
        /// </summary>
        /// <remarks>
        /// Sets the dependency, which will cause the <see cref="Promise"/>
        /// to return and the <see cref="DependencyAvailable"/> event to be
        /// dispatched.
        /// </remarks>
        public string DisplayName
        {
            // Write-only; the value is read back through Dependency.
            set { Dependency = value; }
        }

        /// <summary>
        /// The dependency being resolved - the remote user's SIP URI, as provided to the user.
        /// </summary>
        /// <remarks>
        /// This should be sent exactly once.
        /// </remarks>
        public string Dependency
        {
            get { return dependency; }
            private set
            {
                // The field is written before the completion check, so a later set still replaces
                // the stored value even though the Promise and the event do not fire again.
                dependency = value;
                // TrySetResult succeeds only on the first set; later sets return early, so
                // DependencyAvailable is raised at most once.
                if (!dependencyTaskCompletionSource.TrySetResult(true))
                {
                    return;
                }

                // Raised after the task completes, so a handler that reads Promise sees it already
                // finished.
                EventUtilities.SafeRaise(this, ref DependencyAvailable, EventArgs.Empty);
            }
        }

        private readonly TaskCompletionSource<bool> dependencyTaskCompletionSource;
        private string dependency;
    }
}
