/*
 * Answers group directory searches when group messaging is off by throwing NotSupportedException
 * for every query. It throws before any progress is reported or the cancellation token is checked.
 */
namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Common.Concurrency.Tap;






    internal sealed class DisabledGroupSearchManager :
        IGroupSearchManager
    {
        public Task<IncrementalOperationResult<string, DirectoryGroup>> SearchGroupsAsync(string criteria, IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler, CancellationToken cancellationToken)
        {
            throw new NotSupportedException($"Cannot search for groups as group messaging is disabled.");
        }

        /// <summary>
        /// Nothing is held, so disposal does nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
