/*
 * Builds batched user metadata operations. The constructor captures the per-batch operation
 * factory and the operation buffer once. Every CreateOperation call hands both to a new
 * BatchedGetUserMetadataAsyncOperation, along with the caller's ids, query strategy, external
 * provider, progress handler and batch size. Each call yields an independent operation; only the
 * factory and buffer are shared between them.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Presence
{
    internal sealed class BatchedGetUserMetadataAsyncOperationFactory : IBatchedGetUserMetadataAsyncOperationFactory
    {
        private readonly IGetUserMetadataAsyncOperationFactory getUserMetadataAsyncOperationFactory;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

        public BatchedGetUserMetadataAsyncOperationFactory(IGetUserMetadataAsyncOperationFactory getUserMetadataAsyncOperationFactory, ISimpleAsyncOperationBuffer asyncOperationBuffer)
        {
            AssertionHelper.NotNull(getUserMetadataAsyncOperationFactory, "getUserMetadataAsyncOperationFactory");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");

            this.getUserMetadataAsyncOperationFactory = getUserMetadataAsyncOperationFactory;
            this.asyncOperationBuffer = asyncOperationBuffer;
        }

        /// <summary>
        /// Only the three reference arguments are checked here. progressHandler and batchSize pass
        /// unchecked to the operation, and batchSize moves ahead of progressHandler in the
        /// constructor's argument order.
        /// </summary>
        public IAsyncOperation<IncrementalOperationResult<string, IUserMetadataUpdate>> CreateOperation(IEnumerable<string> userIds, IUserMetadataQueryStrategy userMetadataQueryStrategy, IExternalUserMetadataProvider externalUserMetadataProvider, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler, int batchSize)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            AssertionHelper.NotNull(userMetadataQueryStrategy, "userMetadataQueryStrategy");
            AssertionHelper.NotNull(externalUserMetadataProvider, "externalUserMetadataProvider");

            return new BatchedGetUserMetadataAsyncOperation(userIds, userMetadataQueryStrategy, externalUserMetadataProvider, batchSize, progressHandler, this.getUserMetadataAsyncOperationFactory, asyncOperationBuffer);
        }
    }
}
