/*
 * Builds the history search operations for groups. Each of the four single-group methods checks
 * its group URI and options, then creates the operation matching that options type. It passes in
 * the counter, the endpoint collection resolver, the pool affinity address resolver and the type
 * converter captured at construction, so every operation created here shares those instances. The
 * multi-group method needs none of them. It wraps existing per-group search tasks, keyed by group
 * ID, in one operation that records each group's result or error as that task settles.
 */
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    internal sealed class SearchGroupHistoryAsyncOperationFactory : ISearchGroupHistoryAsyncOperationFactory
    {
        /// <summary>
        /// These four dependencies are stored once and handed unchanged to every single-group
        /// operation this factory creates. They are not created per call.
        /// </summary>
        private readonly ICounter historySearchCounter;
        private readonly IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver;
        private readonly IDependencyResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver;
        private readonly IHistorySearchTypeConverter historySearchTypeConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchGroupHistoryAsyncOperationFactory"/> class.
        /// </summary>
        /// <param name="historySearchCounter">The counter used to track relevant connector metrics.</param>
        /// <param name="groupPoolAffinityAddressResolver">Resolves the group pool affinity address resolver implementation.</param>
        /// <param name="groupChatEndpointCollectionResolver">Resolves the group chat endpoint collection being used by the connector.</param>
        /// <param name="historySearchTypeConverter">The converter used for type conversion between internal and external representations of a history search for a group.</param>
        public SearchGroupHistoryAsyncOperationFactory(ICounter historySearchCounter, IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver, IDependencyResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver, IHistorySearchTypeConverter historySearchTypeConverter)
        {
            // Each dependency is checked before any field is assigned.
            AssertionHelper.NotNull(historySearchCounter, nameof(historySearchCounter));
            AssertionHelper.NotNull(groupPoolAffinityAddressResolver, nameof(groupPoolAffinityAddressResolver));
            AssertionHelper.NotNull(groupChatEndpointCollectionResolver, nameof(groupChatEndpointCollectionResolver));
            AssertionHelper.NotNull(historySearchTypeConverter, nameof(historySearchTypeConverter));

            this.historySearchCounter = historySearchCounter;
            this.groupPoolAffinityAddressResolver = groupPoolAffinityAddressResolver;
            this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
            this.historySearchTypeConverter = historySearchTypeConverter;
        }

        /// <inheritdoc cref="ISearchGroupHistoryAsyncOperationFactory.CreatePagingSearchGroupHistoryAsyncOperation" />
        public IAsyncOperation<HistorySearchResultSet> CreatePagingSearchGroupHistoryAsyncOperation(Uri groupUri, PagingCriteriaHistorySearchOptions pagingCriteriaOptions, CancellationToken cancellationToken)
        {
            // The arguments are checked here and again by the operation's base constructor, so a
            // null reports the factory method's parameter name first.
            AssertionHelper.NotNull(groupUri, nameof(groupUri));
            AssertionHelper.NotNull(pagingCriteriaOptions, nameof(pagingCriteriaOptions));

            // The operation takes the endpoint collection resolver before the address resolver,
            // which is the reverse of this factory's constructor order. Keep this order when
            // adding parameters, because both resolver types differ and a swap would not compile
            // silently, but adjacent same-typed arguments would.
            return new PagingCriteriaSearchGroupHistoryAsyncOperation(groupUri, pagingCriteriaOptions, historySearchCounter, groupChatEndpointCollectionResolver, groupPoolAffinityAddressResolver, historySearchTypeConverter, cancellationToken);
        }

        /// <inheritdoc cref="ISearchGroupHistoryAsyncOperationFactory.CreatePagingContiguousSearchGroupHistoryAsyncOperation" />
        public IAsyncOperation<HistorySearchResultSet> CreatePagingContiguousSearchGroupHistoryAsyncOperation(Uri groupUri, PagingContiguousHistorySearchOptions pagingContiguousHistorySearchOptions, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(groupUri, nameof(groupUri));
            AssertionHelper.NotNull(pagingContiguousHistorySearchOptions, nameof(pagingContiguousHistorySearchOptions));

            // Contiguous paging options map to their own operation type. Apart from that, creation
            // mirrors the paging criteria case above.
            return new PagingContiguousSearchGroupHistoryAsyncOperation(groupUri, pagingContiguousHistorySearchOptions, historySearchCounter, groupChatEndpointCollectionResolver, groupPoolAffinityAddressResolver, historySearchTypeConverter, cancellationToken);
        }

        /// <inheritdoc cref="ISearchGroupHistoryAsyncOperationFactory.CreateContextualSearchHistoryOperation" />
        public IAsyncOperation<HistorySearchResultSet> CreateContextualSearchHistoryOperation(Uri groupUri, ContextualHistorySearchOptions contextualHistorySearchOptions, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(groupUri, nameof(groupUri));
            AssertionHelper.NotNull(contextualHistorySearchOptions, nameof(contextualHistorySearchOptions));

            // Contextual options map to the contextual operation with the same shared
            // dependencies.
            return new ContextualSearchGroupHistoryAsyncOperation(groupUri, contextualHistorySearchOptions, historySearchCounter, groupChatEndpointCollectionResolver, groupPoolAffinityAddressResolver, historySearchTypeConverter, cancellationToken);
        }

        /// <inheritdoc cref="ISearchGroupHistoryAsyncOperationFactory.CreateInitialCriteriaSearchGroupAsyncOperation" />
        public IAsyncOperation<HistorySearchResultSet> CreateInitialCriteriaSearchGroupAsyncOperation(Uri groupUri, InitialCriteriaHistorySearchOptions historySearchOptions, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(groupUri, nameof(groupUri));
            AssertionHelper.NotNull(historySearchOptions, nameof(historySearchOptions));

            // The initial criteria options produce the initial search operation. The method name
            // and the operation name differ, but they describe the same search.
            return new InitialSearchGroupHistoryAsyncOperation(groupUri, historySearchOptions, historySearchCounter, groupChatEndpointCollectionResolver, groupPoolAffinityAddressResolver, historySearchTypeConverter, cancellationToken);
        }

        /// <inheritdoc cref="ISearchGroupHistoryAsyncOperationFactory.CreateSearchGroupsHistoryAsyncOperation" />
        public IAsyncOperation<IncrementalOperationResult<string, HistorySearchResultSet>> CreateSearchGroupsHistoryAsyncOperation(IEnumerable<KeyValuePair<string, Task<HistorySearchResultSet>>> searchGroupHistoryTasks, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken)
        {
            // Only the task sequence is checked. The progress handler may be null, which the
            // operation treats as optional.
            AssertionHelper.NotNull(searchGroupHistoryTasks, nameof(searchGroupHistoryTasks));

            // The sequence is only stored here and is enumerated when the operation runs. A
            // canceled or faulted task becomes an error entry for its group ID, and a successful
            // one becomes a result. If an ID repeats, the later result replaces the earlier one.
            // The operation completes once every task has settled.
            return new SearchGroupsHistoryAsyncOperation(searchGroupHistoryTasks, progressHandler, cancellationToken);
        }
    }
}
