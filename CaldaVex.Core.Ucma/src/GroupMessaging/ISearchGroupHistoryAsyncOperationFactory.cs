using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Common.Concurrency.Tap;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by objects that can create different types of Group history search asynchronous operations.
	/// </summary>
	internal interface ISearchGroupHistoryAsyncOperationFactory
	{
		/// <summary>
		/// Creates an operation for an initial criteria search.
		/// </summary>
		/// <param name="groupUri">The group identifier.</param>
		/// <param name="historySearchOptions">The history search options.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		IAsyncOperation<HistorySearchResultSet> CreateInitialCriteriaSearchGroupAsyncOperation(
			Uri groupUri,
			InitialCriteriaHistorySearchOptions historySearchOptions,
			CancellationToken cancellationToken);

		/// <summary>
		/// Creates an incremental asynchronous operation for all history search results.
		/// </summary>
		/// <param name="searchGroupHistoryTasks">The search group history tasks.</param>
		/// <param name="progressHandler">The progress handler.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		IAsyncOperation<IncrementalOperationResult<string, HistorySearchResultSet>> CreateSearchGroupsHistoryAsyncOperation(
			IEnumerable<KeyValuePair<string, Task<HistorySearchResultSet>>> searchGroupHistoryTasks,
			IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler,
			CancellationToken cancellationToken);

		/// <summary>
		/// Creates an operation for a paging search.
		/// </summary>
		/// <param name="groupUri">The group identifier.</param>
		/// <param name="pagingCriteriaOptions">The paging criteria options.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		IAsyncOperation<HistorySearchResultSet> CreatePagingSearchGroupHistoryAsyncOperation(
			Uri groupUri,
			PagingCriteriaHistorySearchOptions pagingCriteriaOptions,
			CancellationToken cancellationToken);

		/// <summary>
		/// Creates an operation for a paging contiguous search.
		/// </summary>
		/// <param name="groupUri">The group identifier.</param>
		/// <param name="pagingContiguousHistorySearchOptions">The paging contiguous history search options.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		IAsyncOperation<HistorySearchResultSet> CreatePagingContiguousSearchGroupHistoryAsyncOperation(
			Uri groupUri,
			PagingContiguousHistorySearchOptions pagingContiguousHistorySearchOptions,
			CancellationToken cancellationToken);

		/// <summary>
		/// Creates an operation for a contextual search.
		/// </summary>
		/// <param name="groupUri">The group identifier.</param>
		/// <param name="contextualHistorySearchOptions">The contextual history search options.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		IAsyncOperation<HistorySearchResultSet> CreateContextualSearchHistoryOperation(
			Uri groupUri,
			ContextualHistorySearchOptions contextualHistorySearchOptions,
			CancellationToken cancellationToken);
	}
}
