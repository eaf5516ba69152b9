using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface for a converter that converts types between different representations
	/// leveraged by the host environment and Madcap.
	/// </summary>
	internal interface IHistorySearchTypeConverter
	{
		/// <summary>
		/// Gets the history search results based on the type conversion from the specified <c>WrappedChatHistoryResult</c> instances.
		/// </summary>
		/// <param name="results">The collection of wrapped chat history results.</param>
		IEnumerable<HistorySearchResultSet> GetSearchResults(IEnumerable<WrappedChatHistoryResult> results);

		/// <summary>
		/// Gets the history search results based on the type conversion from the specified <c>WrappedChatHistoryResult</c> instances.
		/// </summary>
		/// <param name="results">The collection of wrapped chat history results.</param>
		/// <param name="pagingDirection">The direction in which to page if more results are available.</param>
		IEnumerable<HistorySearchResultSet> GetSearchResults(IEnumerable<WrappedChatHistoryResult> results, HistorySearchPagingDirection pagingDirection);

		/// <summary>
		/// Gets the chat history query options based on the type conversion from the specified <c>PagingContiguousHistorySearchOptions</c>.
		/// </summary>
		/// <param name="options">The options.</param>
		WrappedChatHistoryQueryOptions GetQueryOptions(PagingContiguousHistorySearchOptions options);

		/// <summary>
		/// Gets the chat history query options based on the type conversion from the specified <c>ContextualHistorySearchOptions</c>.
		/// </summary>
		/// <param name="options">The options.</param>
		WrappedChatHistoryQueryOptions GetQueryOptions(ContextualHistorySearchOptions options);

		/// <summary>
		/// Gets the chat history query options based on the type conversion from the specified
		/// <c>InitialCriteriaHistorySearchOptions</c>.
		/// </summary>
		/// <param name="options">The options.</param>
		WrappedChatHistoryQueryOptions GetQueryOptions(InitialCriteriaHistorySearchOptions options);

		/// <summary>
		/// Gets the chat history query options based on the type conversion from the specified
		/// <c>PagingCriteriaHistorySearchOptions</c>.
		/// </summary>
		/// <param name="options">The options.</param>
		WrappedChatHistoryQueryOptions GetQueryOptions(PagingCriteriaHistorySearchOptions options);
	}
}
