using System;
using System.Collections.Generic;
using System.Threading;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// Represents a paging criteria search group history asynchronous operation.
    /// </summary>
    internal sealed class PagingCriteriaSearchGroupHistoryAsyncOperation : AbstractSearchGroupHistoryAsyncOperation<PagingCriteriaHistorySearchOptions>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PagingCriteriaSearchGroupHistoryAsyncOperation"/> class.
        /// </summary>
        /// <param name="groupUri">Group URI to use.</param>
        /// <param name="historySearchOptions">History search options to use.</param>
        /// <param name="historySearchCounter">History search counter instance to use.</param>
        /// <param name="groupChatEndpointCollectionResolver">Group chat endpoint collection resolver instance to use.</param>
        /// <param name="groupPoolAffinityAddressResolver">Group pool affinity address resolver instance to use.</param>
        /// <param name="historySearchTypeConverter">History search type converter instance to use.</param>
        /// <param name="cancellationToken">Cancellation token to use.</param>
        public PagingCriteriaSearchGroupHistoryAsyncOperation(Uri groupUri, PagingCriteriaHistorySearchOptions historySearchOptions, ICounter historySearchCounter, IDependencyResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>> groupChatEndpointCollectionResolver, IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver, IHistorySearchTypeConverter historySearchTypeConverter, CancellationToken cancellationToken)
            : base(groupUri, historySearchOptions, historySearchCounter, true, groupChatEndpointCollectionResolver, groupPoolAffinityAddressResolver, historySearchTypeConverter, cancellationToken)
        {
        }

        #endregion
        #region AbstractSearchGroupHistoryAsyncOperation Members

        /// <summary>
        /// Gets the query options.
        /// </summary>
        /// <param name="options">History search options to convert.</param>
        /// <returns>Wrapped history search options.</returns>
        protected override WrappedChatHistoryQueryOptions GetQueryOptions(PagingCriteriaHistorySearchOptions options)
        {
            AssertionHelper.NotNull(options, "options");
            // Conversion is done by the shared converter. The null check makes a null argument
            // fail here rather than inside the converter.
            return HistorySearchTypeConverter.GetQueryOptions(options);
        }

        /// <summary>
        /// Gets the search history results.
        /// </summary>
        /// <param name="results">Results to convert.</param>
        /// <param name="options">History search options.</param>
        /// <returns>Converted set of results.</returns>
        protected override IEnumerable<HistorySearchResultSet> GetSearchHistoryResults(IEnumerable<WrappedChatHistoryResult> results, PagingCriteriaHistorySearchOptions options)
        {
            AssertionHelper.NotNull(results, "results");
            AssertionHelper.NotNull(options, "options");
            // The paging direction comes from the caller's options, as in the contiguous search,
            // so ordering follows the request.
            return HistorySearchTypeConverter.GetSearchResults(results, options.Direction);
        }

        #endregion
    }
}
