using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Common.Concurrency.Tap;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by objects responsible for searching groups.
	/// </summary>
	public interface IGroupSearchManager : IDisposable
	{
		/// <summary>
		/// Asynchronously searches the available groups that match the criteria provided.
		/// </summary>
		/// <param name="criteria">The criteria with which to search.</param>
		/// <param name="progressHandler">An object for reporting incremental progress.</param>
		/// <param name="cancellationToken">A token that can be used to cancel the operation.</param>
		/// <returns>
		/// The name of the groups that matched the criteria provided in the arguments.
		/// </returns>
		Task<IncrementalOperationResult<string, DirectoryGroup>> SearchGroupsAsync(string criteria, IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler, CancellationToken cancellationToken);
	}
}
