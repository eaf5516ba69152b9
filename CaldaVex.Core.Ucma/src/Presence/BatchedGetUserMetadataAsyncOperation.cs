/*
 * Fetches user metadata for many user ids in batches. The ids, batch size, operation buffer and
 * progress handler go to the base class, and ExecuteBatchAsync receives one batch of ids at a
 * time. For each batch it runs one inner metadata operation. That operation reports through
 * HandleProgress, which adds its errors and values to the combined incremental result. Its global
 * errors, and three kinds of exception it may throw, are recorded as global errors of the whole
 * operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Presence
{
    internal sealed class BatchedGetUserMetadataAsyncOperation : AbstractBatchedIncrementalAsyncOperation<string, IUserMetadataUpdate>
    {
        private readonly IUserMetadataQueryStrategy userMetadataQueryStrategy;
        private readonly IExternalUserMetadataProvider externalUserMetadataProvider;
        private readonly IGetUserMetadataAsyncOperationFactory operationFactory;

        public BatchedGetUserMetadataAsyncOperation(IEnumerable<string> userIds, IUserMetadataQueryStrategy userMetadataQueryStrategy, IExternalUserMetadataProvider externalUserMetadataProvider, int batchSize, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler, IGetUserMetadataAsyncOperationFactory operationFactory, ISimpleAsyncOperationBuffer operationBuffer)
            : base(userIds, batchSize, operationBuffer, progressHandler)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            AssertionHelper.NotNull(userMetadataQueryStrategy, "userMetadataQueryStrategy");
            AssertionHelper.NotNull(externalUserMetadataProvider, "externalUserMetadataProvider");
            AssertionHelper.NotNull(operationFactory, "operationFactory");

            this.userMetadataQueryStrategy = userMetadataQueryStrategy;
            this.externalUserMetadataProvider = externalUserMetadataProvider;
            this.operationFactory = operationFactory;
        }

        protected override async Task ExecuteBatchAsync(IEnumerable<string> batch)
        {
            // Each batch gets a fresh inner operation built with the same query strategy and
            // external provider. Its progress goes to HandleProgress, so each batch's results land
            // in this operation's combined result.
            var asyncOperation = this.operationFactory.CreateOperation(batch, this.userMetadataQueryStrategy, this.externalUserMetadataProvider, new SynchronousProgress<QueryProgressNotification<string, IUserMetadataUpdate>>(this.HandleProgress));
            try
            {
                Logger.Verbose("Executing next get user metadata asynchronous operation with batch of size '{0}'.", batch.Count());
                await asyncOperation.ProcessAsync();
                // ProcessAsync is awaited first to run the batch. The Promise is then awaited for
                // the final result, whose global errors are copied into this operation instead of
                // being thrown.
                foreach (var globalError in (await asyncOperation.Promise).GlobalErrors)
                {
                    this.AddGlobalError(globalError);
                }
            }
            catch (GetUserMetadataException exception)
            {
                // Only GetUserMetadataException, InvalidOperationException and ArgumentException
                // are caught and stored as global errors, so a failing batch of these kinds is
                // recorded rather than thrown from this method. Any other exception leaves the
                // method.
                this.AddGlobalError(exception);
            }
            catch (InvalidOperationException exception)
            {
                this.AddGlobalError(exception);
            }
            catch (ArgumentException exception)
            {
                this.AddGlobalError(exception);
            }
        }

        private void HandleProgress(QueryProgressNotification<string, IUserMetadataUpdate> notification)
        {
            this.AddErrors(notification.Errors);
            // When a user id already has a result, the stored value is replaced only if the new
            // update HasValue. For example, an update with a value followed by one without leaves
            // the first in place.
            this.AddResults(notification.Values, (key, current, updated) => updated.HasValue ? updated : current);
        }
    }
}
