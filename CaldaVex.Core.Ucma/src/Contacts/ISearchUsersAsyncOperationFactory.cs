using System;
using System.Threading;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.Contacts
{
    /// <summary>
    /// Builds the general user search for one search term. The token lets the search stop before it
    /// completes, and progressHandler receives partial results as they arrive.
    /// </summary>
    internal interface ISearchUsersAsyncOperationFactory
    {
        /// <summary>
        /// Creates an <see cref="IAsyncOperation{TResult}"/> describing the querying of the underlying search infrastructure.
        /// </summary>
        /// <param name="searchTerm">Identifies the collection of userIds to search for.</param>
        /// <param name="cancellationToken">Allows the search operation to be cancelled.</param>
        IAsyncOperation<IncrementalOperationResult<string, UserSearchResultEntry>> CreateSearchUsersAsyncOperation(
                string searchTerm,
                IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler,
                CancellationToken cancellationToken );
    }
}
