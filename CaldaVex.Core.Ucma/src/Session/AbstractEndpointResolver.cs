namespace CaldaVex.Core.Ucma.Session
{
    using System;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// An abstract endpoint resolver with a work in progress dependency.
    /// </summary>
    /// <typeparam name="T">The type of endpoint.</typeparam>
    internal abstract class AbstractEndpointResolver<T> : AbstractDependencyResolver<T>, IEndpointResolver<T>
        where T : class
    {
        /// <summary>
        /// Task completion source for determining if the endpoint is established.
        /// </summary>
        private readonly TaskCompletionSource<bool> establishmentTaskCompletionSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractEndpointResolver{T}"/> class.
        /// </summary>
        protected AbstractEndpointResolver()
        {
            // Completed at most once; its completion is what EndpointIsEstablished and
            // EstablishmentPromise observe.
            this.establishmentTaskCompletionSource = new TaskCompletionSource<bool>();
        }

        /// <inheritdoc/>
        public event EventHandler<EventArgs>? EndpointEstablished;

        /// <inheritdoc/>
        public Task EstablishmentPromise => this.establishmentTaskCompletionSource.Task;

        /// <inheritdoc/>
        public virtual bool EndpointIsEstablished =>
            this.establishmentTaskCompletionSource.Task.Status == TaskStatus.RanToCompletion;

        /// <inheritdoc/>
        public void NotifyEndpointEstablished()
        {
            // The event handlers read Dependency, so notifying before it is set would hand them no
            // endpoint.
            if (this.Dependency == null)
            {
                throw new InvalidOperationException("Cannot notify of endpoint establishment as endpoint has not " +
                    "yet been made available.");
            }

            // TrySetResult fails on a second call, so establishment can be signalled only once per
            // resolver.
            if (!this.establishmentTaskCompletionSource.TrySetResult(true))
            {
                throw new InvalidOperationException("Cannot notify of endpoint establishment as the endpoint has " +
                    "already been notified as established.");
            }

            // Raised after the task completes, so handlers already see EndpointIsEstablished as
            // true.
            this.EndpointEstablished.SafeRaise(this, EventArgs.Empty);
        }
    }
}
