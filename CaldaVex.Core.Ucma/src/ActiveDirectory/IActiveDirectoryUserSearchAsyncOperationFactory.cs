using System;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    /// Builds the directory search as an operation, so it can be queued and cancelled like other
    /// operations. Partial results go to progressHandler.
    /// </summary>
    internal interface IActiveDirectoryUserSearchAsyncOperationFactory
    {
        /// <summary>
        /// Creates an <see cref="IAsyncOperation{TResult}"/> describing the querying of Active Directory for user metadata.
        /// </summary>
        IAsyncOperation<IncrementalOperationResult<string, UserSearchResultEntry>> CreateActiveDirectoryUserSearchAsyncOperation(
                  IUserSearchCriteria searchCriteria,
                  IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler
                );
    }
}
