/*
 * Builds one group search operation per request. The endpoint collection and the pool affinity
 * cache are read from their resolvers on every call rather than held from construction. The
 * searches counter is one instance shared by all operations this factory creates. The criteria,
 * progress handler and cancellation token go to the operation unchanged.
 */
namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using System;
    using System.Threading;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Monitoring;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Session;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;






    internal sealed class SearchGroupsAsyncOperationFactory :
        ISearchGroupsAsyncOperationFactory
    {
        /// <summary>
        /// Resolved lazily in CreateSearchGroupsAsyncOperation, and the factory never stores the
        /// resolved collection.
        /// </summary>
        private readonly IEndpointResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointResolver;

        private readonly ICounter groupSearchesCounter;

        private readonly IDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver;


        public SearchGroupsAsyncOperationFactory(
            IEndpointResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointResolver,
            IDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver,
            ICounter groupSearchesCounter)
        {
            AssertionHelper.NotNull(groupChatEndpointResolver, "groupChatEndpointResolver");
            AssertionHelper.NotNull(groupPoolAffinityCacheResolver, "groupPoolAffinityCacheResolver");
            AssertionHelper.NotNull(groupSearchesCounter, "groupSearchesCounter");

            this.groupChatEndpointResolver = groupChatEndpointResolver;
            this.groupSearchesCounter = groupSearchesCounter;
            this.groupPoolAffinityCacheResolver = groupPoolAffinityCacheResolver;
        }


        public IAsyncOperation<IncrementalOperationResult<string, DirectoryGroup>> CreateSearchGroupsAsyncOperation(
            string criteria,
            IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler,
            CancellationToken cancellationToken)
        {
            // Only criteria is checked here, and the other arguments are passed on as given.
            AssertionHelper.NotNull(criteria, "criteria");

            var endpointCollection = this.groupChatEndpointResolver.Dependency;

            // GetEndpoints is called once per search, so each operation works with the endpoint
            // set returned at this point.
            return new SearchGroupsAsyncOperation(criteria, endpointCollection.GetEndpoints(), this.groupPoolAffinityCacheResolver.Dependency, this.groupSearchesCounter, progressHandler, cancellationToken);
        }
    }
}
