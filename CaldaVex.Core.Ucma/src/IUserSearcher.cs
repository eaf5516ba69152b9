/*
 * Declares a disposable searcher that runs user search criteria asynchronously, reporting progress
 * and returning incremental results keyed by string.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma
{
    internal interface IUserSearcher : IDisposable
    {
        Task<IncrementalOperationResult<string, UserSearchResultEntry>> SearchUsersAsync(
            IUserSearchCriteria userSearchCriteria,
            IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler );
    }
}
