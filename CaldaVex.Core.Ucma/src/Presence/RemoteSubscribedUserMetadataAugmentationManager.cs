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
    /// Defines a class for managing augmentation of user metadata received from remote subscriptions and responding with declarations of received user metadata update
    /// notifications. Only augmentable metadata residing in the remote user's partition are augmented as other augmentable data is natively available remotely.
    /// </summary>
    internal sealed class RemoteSubscribedUserMetadataAugmentationManager : BaseSubscribedUserMetadataAugmentationManager, IRemoteSubscribedUserMetadataAugmentationManager
    {
        #region Construction
        /// <summary>
        /// See <see cref="BaseSubscribedUserMetadataAugmentationManager" />.
        /// </summary>
        public RemoteSubscribedUserMetadataAugmentationManager(IUserMetadataAugmenter userMetadataAugmenter,
            IMetadataBasedAsyncOperationBuffer<string> augmentUserMetadataAsyncOperationBuffer,
            IAugmentUserMetadataAsyncOperationFactory augmentUserMetadataAsyncOperationFactory, IEventRaisingQueue eventRaisingQueue,
            IEventReceivalProvider<IUserMetadataUpdate> augmentedUserMetadataEventReceivalProvider)
            : base("Remote Subscribed User Metadata Augmentation Manager", userMetadataAugmenter, augmentUserMetadataAsyncOperationBuffer,
            augmentUserMetadataAsyncOperationFactory, eventRaisingQueue, augmentedUserMetadataEventReceivalProvider)
        {}
        #endregion

        #region Operations

        /// <summary>
        /// Queues augmentation of the specified user metadata update if its metadata is remotely augmentable.
        /// </summary>
        /// <param name="userMetadataUpdate">The user metadata update to queue for augmentation if necessary</param>
        /// <param name="remoteUserStatus">The user status of the user the presence notification is for</param>
        public void ProcessUserMetadataUpdate(IUserMetadataUpdate userMetadataUpdate, RemoteUserStatus remoteUserStatus)
        {
            AssertionHelper.NotNull(userMetadataUpdate, "userMetadataUpdate");
            this.DisposalFlag.AssertNotDisposed("Cannot process remote user metadata update as this instance has been disposed.");

            //
            // Immediately queue an update notification event for the non-augmented metadata if it was the case that the remote user for update is external
            //
            if (remoteUserStatus == RemoteUserStatus.External)
            {
                Logger.Verbose("Immediately queuing declaration of user metadata receival with non-augmented update '{0}' as the remote user is external.", userMetadataUpdate);
                this.EnqueueUserMetadataUpdateNotification(userMetadataUpdate);
            }

            //
            // Otherwise, augment the remote user metadata and then declare the update if it was the case that the remote user was subscribed by resource
            //
            else
            {
                Logger.Verbose("Attempting user metadata augmentation for user metadata update '{0}' as the remote user status is '{1}'.", userMetadataUpdate, remoteUserStatus);
                // For non-external users, the notification is split by the base method into an
                // immediate part and an augmented part.
                this.AugmentUserMetadataUpdate(userMetadataUpdate);
            }
        }
        #endregion
    }
}
