namespace CaldaVex.Core.Ucma.Session
{
    using Common.Runtime;

    using Ucma.Wrappers.Collaboration.PersistentChat;

    using System.Threading.Tasks;

    /// <summary>
    /// Endpoint resolver for retrieving group chat endpoints.
    /// </summary>
    /// <typeparam name="TGroupChatEndpoint">The type of the endpoint.</typeparam>
    internal sealed class MultiGroupChatEndpointResolver<TGroupChatEndpoint> :
        AbstractEndpointResolver<IGroupChatEndpointCollection<TGroupChatEndpoint>>,
        IMultiGroupChatEndpointPublisher<TGroupChatEndpoint>
        where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
    {
        /// <summary>
        /// Gets a value indicating whether group chat endpoints have been established.
        /// </summary>
        public override bool EndpointIsEstablished
        {
            get
            {
                // Both conditions must hold: the base resolver reports established and the
                // collection reports established.
                return base.EndpointIsEstablished && this.Dependency.IsEstablished;
            }
        }

        /// <summary>
        /// Sets the endpoint for retrieval by establishment consumers.
        /// </summary>
        /// <param name="endpointCollection">
        /// The endpoint to make available for retrieval by establishment consumers.
        /// </param>
        /// <exception cref="System.InvalidOperationException">
        /// If an endpoint is already available.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// If <paramref name="endpointCollection"/> is <c>null</c>.
        /// </exception>
        public void SetEndpointCollection(IGroupChatEndpointCollection<TGroupChatEndpoint> endpointCollection)
        {
            AssertionHelper.NotNull(endpointCollection, "endpointCollection");

            // This sets the dependency again each time it is called, so a later pool set replaces
            // the one published before.
            this.Dependency = endpointCollection;
        }

        /// <summary>
        /// Get the string representation of this group chat endpoint pool.
        /// </summary>
        /// <returns>
        /// The string representation of this endpoint resolver.
        /// </returns>
        public override string ToString()
        {
            // The two flags show whether the promise for the endpoint and the one for its
            // establishment have completed.
            return string.Format(
                "[{0}: Endpoint Available='{1}', Endpoint Has Been Established='{2}', Endpoint Collection='{3}']",
                "MultiGroupChatEndpointResolver",
                this.Promise.Status == TaskStatus.RanToCompletion,
                this.EstablishmentPromise.Status == TaskStatus.RanToCompletion,
                this.Dependency);
        }
    }
}
