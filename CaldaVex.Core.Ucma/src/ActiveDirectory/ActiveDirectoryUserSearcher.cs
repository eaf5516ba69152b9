using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.ActiveDirectory
{
    /// <summary>
    /// Searches Active Directory for users. Each search runs as an operation in the given buffer,
    /// and disposal cancels every search still queued or running there.
    /// </summary>
    internal sealed class ActiveDirectoryUserSearcher : IUserSearcher
    {
        private readonly IActiveDirectoryUserSearchAsyncOperationFactory activeDirectoryUserSearchAsyncOperationFactory;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Active Directory User Searcher");

        public ActiveDirectoryUserSearcher(
            IActiveDirectoryUserSearchAsyncOperationFactory activeDirectoryUserSearchAsyncOperationFactory,
            ISimpleAsyncOperationBuffer asyncOperationBuffer)
        {
            AssertionHelper.NotNull(activeDirectoryUserSearchAsyncOperationFactory, nameof(activeDirectoryUserSearchAsyncOperationFactory));
            AssertionHelper.NotNull(asyncOperationBuffer, nameof(asyncOperationBuffer));

            this.activeDirectoryUserSearchAsyncOperationFactory = activeDirectoryUserSearchAsyncOperationFactory;
            this.asyncOperationBuffer = asyncOperationBuffer;
        }

        public Task<IncrementalOperationResult<string, UserSearchResultEntry>> SearchUsersAsync(
            IUserSearchCriteria userSearchCriteria,
            IProgress<QueryProgressNotification<string, UserSearchResultEntry>> progressHandler)
        {
            AssertionHelper.NotNull(userSearchCriteria, nameof(userSearchCriteria));

            this.disposalFlag.AssertNotDisposed("Cannot search for users as this instance has been disposed.");

            Logger.Verbose("Queuing Active Directory user search for user search criteria '{0}'.", userSearchCriteria);

            var operation = this.activeDirectoryUserSearchAsyncOperationFactory.CreateActiveDirectoryUserSearchAsyncOperation(userSearchCriteria, progressHandler);

            return this.asyncOperationBuffer.EnqueueAsync(operation);
        }

        public void Dispose()
        {
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            this.asyncOperationBuffer.CancelAll(true);
        }
    }
}
