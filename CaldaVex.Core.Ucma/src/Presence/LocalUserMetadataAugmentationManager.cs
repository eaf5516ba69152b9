using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Defines a manager for augmenting local user metadata updates and notifications of augmentation in a bulk manner.
    /// </summary>
    internal sealed class LocalUserMetadataAugmentationManager : BaseSubscribedUserMetadataAugmentationManager, ILocalUserMetadataAugmentationManager
    {
        #region Construction
        /// <summary>
        /// See <see cref="BaseSubscribedUserMetadataAugmentationManager" />.
        /// </summary>
        public LocalUserMetadataAugmentationManager(IUserMetadataAugmenter userMetadataAugmenter,
            IMetadataBasedAsyncOperationBuffer<string> augmentUserMetadataAsyncOperationBuffer,
            IAugmentUserMetadataAsyncOperationFactory augmentUserMetadataAsyncOperationFactory, IEventRaisingQueue eventRaisingQueue,
            IEventReceivalProvider<IUserMetadataUpdate> augmentedUserMetadataEventReceivalProvider)
            : base("Local User Metadata Augmentation Manager", userMetadataAugmenter, augmentUserMetadataAsyncOperationBuffer,
            augmentUserMetadataAsyncOperationFactory, eventRaisingQueue, augmentedUserMetadataEventReceivalProvider)
        {}
        #endregion

        #region Operations

        /// <summary>
        /// Queues augmentation of the specified user metadata update if its metadata is locally augmentable.
        /// </summary>
        /// <param name="userMetadataUpdate">The user metadata update to queue for augmentation if necessary</param>
        public void ProcessUserMetadataUpdate(IUserMetadataUpdate userMetadataUpdate)
        {
            AssertionHelper.NotNull(userMetadataUpdate, "userMetadataUpdate");
            // The disposal check applies only to this entry point; augmented results that arrive
            // later are still queued to the event queue.
            this.DisposalFlag.AssertNotDisposed("Cannot process local user metadata update as this instance has been disposed.");

            // This method returns before augmentation finishes because the base method is async
            // void; the results arrive later as events.
            this.AugmentUserMetadataUpdate(userMetadataUpdate);
        }
        #endregion
    }
}
