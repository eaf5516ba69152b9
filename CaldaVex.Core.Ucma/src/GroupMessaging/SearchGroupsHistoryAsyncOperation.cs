using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
    /// <summary>
    /// An async operation representing the search of the history for multiple groups.
    /// </summary>
    public sealed class SearchGroupsHistoryAsyncOperation : AbstractIncrementalAsyncOperation<string, HistorySearchResultSet>
    {
        /// <summary>
        /// This enumerable is only read when DoProcess runs, so a lazy sequence passed in is
        /// evaluated at that point and not at construction.
        /// </summary>
        private readonly IEnumerable<KeyValuePair<string, Task<HistorySearchResultSet>>> historySearchResultByGroupId;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchGroupsHistoryAsyncOperation"/> class.
        /// </summary>
        /// <param name="historySearchResultByGroupId">The history search tasks by corresponding group IDs.</param>
        /// <param name="progressHandler">An optional progress handler for reporting incremental progress.</param>
        /// <param name="cancellationToken">The cancellation token that can be used to request cancellation of the asynchronous operation.</param>
        public SearchGroupsHistoryAsyncOperation(IEnumerable<KeyValuePair<string, Task<HistorySearchResultSet>>> historySearchResultByGroupId, IProgress<QueryProgressNotification<string, HistorySearchResultSet>> progressHandler, CancellationToken cancellationToken) : base(progressHandler, cancellationToken)
        {
            this.historySearchResultByGroupId = historySearchResultByGroupId;
        }

        /// <inheritdoc />
        protected override async void DoProcess()
        {
            // WhenAllSettled waits for every task, whether it succeeded, faulted or was canceled.
            // One failed group therefore does not stop results from the others being collected.
            await TaskHelper.WhenAllSettled(historySearchResultByGroupId.Select(kvp =>
            {
                return new TaskStatePair<string, HistorySearchResultSet>(kvp.Value, kvp.Key);
            }), OnTaskSettled);

            // Complete is called only after every task has settled, so every group has been added
            // as either a result or an error by then.
            Complete();
        }

        /// <summary>
        /// Invoked when an individual search task has settled.
        /// </summary>
        private void OnTaskSettled(TaskStatePair<string, HistorySearchResultSet> settledTaskStatePair, int remaining)
        {
            var searchTask = settledTaskStatePair.Task;
            var groupId = settledTaskStatePair.State;

            if (searchTask.IsCanceled || searchTask.IsFaulted)
            {
                Logger.Verbose("Handling settling of search group task for group '{0}' by adding an exception to the result collection as the task is faulted, there are {1} remaining tasks.", groupId, remaining);
                // A canceled task has no Exception, so a TaskCanceledException is created in its
                // place. A faulted task reports the first inner exception of its
                // AggregateException.
                AddErrors(new KeyValuePair<string, Exception>(groupId, searchTask.Exception?.InnerException ?? new TaskCanceledException()).ToEnumerable());
            }
            else
            {
                Logger.Verbose("Handling settling of search group task for group '{0}' by adding the result to the result collection as the task succeeded, there are {1} remaining tasks.", groupId, remaining);
                // If the same group ID appears twice, the later result replaces the earlier one.
                AddResults(new KeyValuePair<string, HistorySearchResultSet>(groupId, searchTask.Result).ToEnumerable(), (id, first, second) => { return second; });
            }
        }
    }
}
