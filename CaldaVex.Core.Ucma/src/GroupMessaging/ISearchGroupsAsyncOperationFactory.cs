using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Common.Concurrency.Tap;
using System;
using System.Threading;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by an object that creates asynchronous operations to execute
	/// the group search request.
	/// </summary>
	internal interface ISearchGroupsAsyncOperationFactory
	{
		/// <summary>
		/// Creates a search group async operation.
		/// </summary>
		/// <param name="criteria">The criteria.</param>
		/// <param name="progressHandler">An object for reporting incremental progress.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		IAsyncOperation<IncrementalOperationResult<string, DirectoryGroup>> CreateSearchGroupsAsyncOperation(
			string criteria,
			IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler,
			CancellationToken cancellationToken);
	}
}
