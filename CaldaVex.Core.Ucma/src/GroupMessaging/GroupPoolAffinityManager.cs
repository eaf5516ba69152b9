using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System;
using System.Linq;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// Provides an implementation of <see cref="IGroupPoolAffinityManager"/>.
    /// </summary>
    internal sealed class GroupPoolAffinityManager : IGroupPoolAffinityManager
    {
        private readonly IDependencyResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver;
        private readonly IGroupPoolAffinityCacheProvider groupPoolAffinityCacheProvider;
        private readonly SimpleDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupPoolAffinityManager"/> class.
        /// </summary>
        /// <param name="groupChatEndpointCollectionResolver">Resolves the OCS group chat endpoint collection.</param>
        /// <param name="groupPoolAffinityCacheProvider">Provides implementations of <see cref="IGroupPoolAffinityCache"/>.</param>
        /// <param name="groupPoolAffinityCacheResolver">A <see cref="SimpleDependencyResolver{T}"/> specialization for <see cref="IGroupPoolAffinityCache"/>.</param>
        public GroupPoolAffinityManager(IDependencyResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver, IGroupPoolAffinityCacheProvider groupPoolAffinityCacheProvider, SimpleDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver)
        {
            AssertionHelper.NotNull(groupChatEndpointCollectionResolver, nameof(groupChatEndpointCollectionResolver));
            AssertionHelper.NotNull(groupPoolAffinityCacheProvider, nameof(groupPoolAffinityCacheProvider));
            AssertionHelper.NotNull(groupPoolAffinityCacheResolver, nameof(groupPoolAffinityCacheResolver));

            this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
            this.groupPoolAffinityCacheProvider = groupPoolAffinityCacheProvider;
            this.groupPoolAffinityCacheResolver = groupPoolAffinityCacheResolver;

            // Subscribing in the constructor means a cache is published each time the endpoint
            // collection becomes available. Dispose removes the handler.
            this.groupChatEndpointCollectionResolver.DependencyAvailable += OnGroupChatEndpointCollectionAvailable;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            groupChatEndpointCollectionResolver.DependencyAvailable -= OnGroupChatEndpointCollectionAvailable;
        }

        /// <summary>
        /// Invoked when the wrapped OCS group chat endpoint collection is available to bubble a new <see cref="IGroupPoolAffinityCache"/> into the resolver.
        /// </summary>
        private void OnGroupChatEndpointCollectionAvailable(object sender, EventArgs eventArgs)
        {
            // The server addresses come from the endpoints that are live at that moment. The cache
            // provider throws ArgumentException if there are none.
            var poolAddresses = groupChatEndpointCollectionResolver.Dependency.GetEndpoints().Select(endpoint => endpoint.LookupServerAddress);
            // Publishing replaces the cache that resolver consumers receive, so the choice between
            // one pool and many follows the current set of endpoints.
            groupPoolAffinityCacheResolver.PublishDependency(groupPoolAffinityCacheProvider.GetGroupPoolAffinityCache(poolAddresses));
        }
    }
}
