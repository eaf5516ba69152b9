using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Common.Concurrency.Tap;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by objects responsible for searching group chat history.
	/// </summary>
	public interface IGroupHistorySearchManager : IDisposable
	{
		/// <summary>
		/// Asynchronously searches history of the group chats that match the criteria provided.
		/// </summary>
		/// <param name="options">The search options.</param>
		/// <param name="progressHandler">An object for reporting incremental progress.</param>
		/// <param name="cancellationToken">A token that can be used to cancel the operation.</param>
		/// <returns>
		/// The name of the groups that matched the criteria provided in the arguments.
		/// </returns>
		Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchHistoryAsync(HistorySearchOptions options,
			IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler,
			CancellationToken cancellationToken);
	}
}
