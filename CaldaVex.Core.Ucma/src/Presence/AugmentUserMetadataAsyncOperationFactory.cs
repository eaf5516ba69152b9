/*
 * Builds AugmentUserMetadataAsyncOperation instances for a given augmenter, event receiver,
 * metadata and user.
 */
namespace CaldaVex.Core.Ucma.Presence
{
    using System.Collections.Generic;

    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// A factory for creating async operations that handle augmenting user metadata.
    /// </summary>
    internal sealed class AugmentUserMetadataAsyncOperationFactory : IAugmentUserMetadataAsyncOperationFactory
    {
        /// <summary>
        /// The event receival provider is not asserted here, but the operation's constructor
        /// asserts it. A user ID that is empty is rejected here as well as one that is null.
        /// </summary>
        public IAsyncOperation<bool> CreateAugmentUserMetadataAsyncOperation(IUserMetadataAugmenter userMetadataAugmenter, IEventReceivalProvider<IUserMetadataUpdate> eventReceivalProvider, IEnumerable<IUserMetadata> userMetadata, string userId)
        {
            AssertionHelper.NotNull(userMetadata, "userMetadata");
            AssertionHelper.NotNull(userMetadataAugmenter, "userMetadataAugmenter");
            AssertionHelper.NotNullOrEmpty(userId, "userId");

            return new AugmentUserMetadataAsyncOperation(userMetadataAugmenter, eventReceivalProvider, userMetadata, userId);
        }
    }
}
