/*
 * Creates get-user-metadata operations. The merger and augmenter fixed at construction are
 * combined with the user IDs, query strategy, external metadata provider and progress handler
 * given to each call, and all of them are passed into a new GetUserMetadataAsyncOperation.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    using System;
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;

    internal sealed class GetUserMetadataAsyncOperationFactory : IGetUserMetadataAsyncOperationFactory
    {
        /// <summary>
        /// The user metadata merger to use when merging metadata.
        /// </summary>
        private readonly IUserMetadataMerger userMetadataMerger;

        /// <summary>
        /// The user metadata augmenter to use when augmenting metadata.
        /// </summary>
        private readonly IUserMetadataAugmenter userMetadataAugmenter;

        /// <summary>
        /// Both collaborators are asserted non-null here, so every operation this factory creates
        /// receives the same merger and augmenter instances.
        /// </summary>
        public GetUserMetadataAsyncOperationFactory(IUserMetadataMerger userMetadataMerger, IUserMetadataAugmenter userMetadataAugmenter)
        {
            AssertionHelper.NotNull(userMetadataMerger, "userMetadataMerger");
            AssertionHelper.NotNull(userMetadataAugmenter, "userMetadataAugmenter");
            this.userMetadataMerger = userMetadataMerger;
            this.userMetadataAugmenter = userMetadataAugmenter;
        }

        /// <summary>
        /// Each call returns a new operation. The user IDs, strategy and provider are asserted
        /// non-null, but the progress handler is passed on without a check, so a null handler
        /// reaches the operation as it is.
        /// </summary>
        public IAsyncOperation<IncrementalOperationResult<string, IUserMetadataUpdate>> CreateOperation(
            IEnumerable<string> userIds, 
            IUserMetadataQueryStrategy userMetadataQueryStrategy, 
            IExternalUserMetadataProvider externalUserMetadataProvider, 
            IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            AssertionHelper.NotNull(userMetadataQueryStrategy, "userMetadataQueryStrategy");
            AssertionHelper.NotNull(externalUserMetadataProvider, "externalUserMetadataProvider");
            return new GetUserMetadataAsyncOperation(
                userIds, 
                userMetadataQueryStrategy, 
                externalUserMetadataProvider, 
                this.userMetadataMerger, 
                this.userMetadataAugmenter, 
                progressHandler);
        }
    }
}
