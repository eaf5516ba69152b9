/*
 * Stands in for history search when group messaging is off. Every search call throws
 * NotSupportedException, and disposal releases nothing.
 */
namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Connectors.Search;
    using CaldaVex.Core.Common.Concurrency.Tap;






    internal sealed class DisabledGroupHistorySearchManager :
        IGroupHistorySearchManager
    {
        public Task<IncrementalOperationResult<string, HistorySearchResultSet>> SearchHistoryAsync(HistorySearchOptions options, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken)
        {
            // The method isn't async, so the exception reaches the caller directly rather than
            // through a faulted task.
            throw new NotSupportedException($"Disabled group history search manager does not support this operation.");
        }

        public void Dispose()
        {
        }
    }
}
