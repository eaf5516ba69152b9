/*
 * Runs group directory searches through a shared operation buffer and turns failures into
 * exceptions that describe their cause. A factory wraps each search in an asynchronous operation,
 * which is queued on the buffer and awaited for its result. Disposing the manager cancels
 * everything still in the buffer. A disposal flag makes Dispose act once and blocks new searches
 * afterwards.
 */
namespace CaldaVex.Core.Ucma.GroupMessaging
{
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Ucma.Session;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    internal sealed class GroupSearchManager : IGroupSearchManager, IDisposable
    {
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Group Search Manager");
        private readonly ISimpleAsyncOperationBuffer operationBuffer;
        private readonly ISearchGroupsAsyncOperationFactory searchOperationFactory;

        public GroupSearchManager(ISimpleAsyncOperationBuffer operationBuffer, ISearchGroupsAsyncOperationFactory searchOperationFactory)
        {
            AssertionHelper.NotNull(operationBuffer, "operationBuffer");
            AssertionHelper.NotNull(searchOperationFactory, "searchOperationFactory");

            this.operationBuffer = operationBuffer;
            this.searchOperationFactory = searchOperationFactory;
        }

        public void Dispose()
        {
            // TrySet fails once the flag is already set, so a second Dispose returns without
            // cancelling the buffer again.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            operationBuffer.CancelAll(true);
        }

        public async Task<IncrementalOperationResult<string, DirectoryGroup>> SearchGroupsAsync(string criteria, IProgress<QueryProgressNotification<string, DirectoryGroup>> progressHandler, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(criteria, "criteria");

            // Checked before anything is created or queued, so no search operation is built after
            // disposal.
            this.disposalFlag.AssertNotDisposed("Cannot request group list as group search manager has been disposed.");

            // The try covers both creating the operation and awaiting it, so failures from the
            // factory and from the queued operation both go through the mappings below.
            // Cancellation exceptions are not caught and reach the caller as they are.
            try
            {
                IAsyncOperation<IncrementalOperationResult<string, DirectoryGroup>> searchOperation = this.searchOperationFactory.CreateSearchGroupsAsyncOperation(criteria, progressHandler, cancellationToken);
                return await this.operationBuffer.EnqueueAsync<IncrementalOperationResult<string, DirectoryGroup>>(searchOperation);
            }
            catch (NullReferenceException ex)
            {
                // A null reference during creation or execution is reported as the endpoints being
                // unavailable, and the original exception is kept as the inner one.
                throw new InvalidOperationException("Failed to search for groups as the group chat endpoints are unavailable. See the inner exception for details.", ex);
            }
            catch (WrappedChatServerConnectionException ex)
            {
                throw new InvalidOperationException("Failed to search for groups as the connection to the chat server is in an invalid state to process the request. See the inner exception for details.", ex);
            }
            catch (WrappedRealTimeException ex)
            {
                // Catch clauses are tried top to bottom, so a real-time failure that no earlier
                // clause matched is reported with the Unknown reason.
                throw new GroupSearchException("Failed to search for groups. See the inner exception for details.", ex, SearchFailureReason.Unknown);
            }
            catch (WrappedCommandFailedException ex)
            {
                // A busy server is reported with the ServiceBusy reason; every other command
                // failure falls through to RequestProcessingError.
                if (GroupChatErrorHelper.IsServerBusyException(ex))
                {
                    throw new GroupSearchException("Failed to perform group search as the chat server is busy. See the inner exception for details.", ex, SearchFailureReason.ServiceBusy);
                }

                throw new GroupSearchException("Failed to search for groups as the chat server failed to process the command. See the inner exception for details.", ex, SearchFailureReason.RequestProcessingError);
            }
        }
    }
}
