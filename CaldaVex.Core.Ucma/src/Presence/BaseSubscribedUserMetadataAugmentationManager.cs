using System;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Defines a manager for the augmentation of received user metadata and declaration of user metadata receival notifications.
    /// </summary>
    internal abstract class BaseSubscribedUserMetadataAugmentationManager
    {
        //
        // The user metadata augmenter to augment user metadata
        //
        private readonly IUserMetadataAugmenter userMetadataAugmenter;

        //
        // The asynchronous operation buffer in which to place user metadata augmentation operations
        //
        private readonly IMetadataBasedAsyncOperationBuffer<string> augmentUserMetadataAsyncOperationBuffer;

        //
        // The asynchronous operation factory to use when instantiating new user metadata augmentation operations
        //
        private readonly IAugmentUserMetadataAsyncOperationFactory augmentUserMetadataAsyncOperationFactory;
        
        //
        // The thread-safe event raising queue in which to place user metadata received events
        //
        private readonly IEventRaisingQueue eventRaisingQueue;

        //
        // The provider of user metadata update events containing augmented user metadata
        //
        private readonly IEventReceivalProvider<IUserMetadataUpdate> augmentedUserMetadataEventReceivalProvider;

        #region Construction

        /// <summary>
        /// Creates a new user metadata augmentation manager wrapping the specified user metadata augmenter and placing augmentation operations into the specified
        /// asynchronous operation buffer.
        /// </summary>
        /// <param name="description">The description to use in the disposal flag for this instance</param>
        /// <param name="userMetadataAugmenter">The user metadata augmenter to augment user metadata</param>
        /// <param name="augmentUserMetadataAsyncOperationBuffer">The asynchronous operation buffer in which to place user metadata augmentation operations</param>
        /// <param name="augmentUserMetadataAsyncOperationFactory">The asynchronous operation factory to use when instantiating new user metadata augmentation operations</param>
        /// <param name="eventRaisingQueue">The thread-safe event raising queue in which to place user metadata received events</param>
        /// <param name="augmentedUserMetadataEventReceivalProvider">The provider of user metadata update events containing augmented user metadata</param>
        protected BaseSubscribedUserMetadataAugmentationManager(string description, IUserMetadataAugmenter userMetadataAugmenter,
            IMetadataBasedAsyncOperationBuffer<string> augmentUserMetadataAsyncOperationBuffer, IAugmentUserMetadataAsyncOperationFactory augmentUserMetadataAsyncOperationFactory,
            IEventRaisingQueue eventRaisingQueue, IEventReceivalProvider<IUserMetadataUpdate> augmentedUserMetadataEventReceivalProvider)
        {
            // The description is not checked here; it is passed straight to the DisposalFlag.
            AssertionHelper.NotNull(userMetadataAugmenter, "userMetadataAugmenter");
            AssertionHelper.NotNull(augmentUserMetadataAsyncOperationBuffer, "augmentUserMetadataAsyncOperationBuffer");
            AssertionHelper.NotNull(augmentUserMetadataAsyncOperationFactory, "augmentUserMetadataAsyncOperationFactory");
            AssertionHelper.NotNull(eventRaisingQueue, "eventRaisingQueue");
            AssertionHelper.NotNull(augmentedUserMetadataEventReceivalProvider, "augmentedUserMetadataEventReceivalProvider");

            //
            // Store and configure argument instances for use
            //
            this.userMetadataAugmenter = userMetadataAugmenter;
            this.augmentUserMetadataAsyncOperationBuffer = augmentUserMetadataAsyncOperationBuffer;
            this.augmentUserMetadataAsyncOperationFactory = augmentUserMetadataAsyncOperationFactory;
            this.eventRaisingQueue = eventRaisingQueue;
            this.augmentedUserMetadataEventReceivalProvider = augmentedUserMetadataEventReceivalProvider;
            
            //
            // Register for events
            //
            this.augmentedUserMetadataEventReceivalProvider.EventReceived += OnAugmentedUserMetadataReceived;
            
            //
            // Apply any instance defaults
            //
            this.DisposalFlag = new DisposalFlag(description);
        }
        #endregion

        #region Members

        /// <summary>
        /// Event raised for user metadata received
        /// </summary>
        public event EventHandler<UserMetadataReceivedEventArgs> UserMetadataReceived;

        /// <summary>
        /// Gets the disposal flag for this instance
        /// </summary>
        protected DisposalFlag DisposalFlag { get; }

        #endregion

        #region IDisposable
        /// <summary>
        /// Disposes of this object instance
        /// </summary>
        public void Dispose()
        {
            //
            // Do nothing if this instance has already been disposed
            //
            if (!this.DisposalFlag.TrySet())
            {
                return;
            }

            //
            // Dispose of all contained executable instances
            //
            this.augmentedUserMetadataEventReceivalProvider.EventReceived -= OnAugmentedUserMetadataReceived;
            // Pending augmentation operations are cancelled before the event queue is disposed, so
            // that cancelled work does not enqueue into a disposed queue.
            this.augmentUserMetadataAsyncOperationBuffer.CancelAll(true);
            this.eventRaisingQueue.Dispose();
        }
        #endregion

        #region Readonly Operations
        /// <summary>
        /// Attempts to augment the specified user metadata update
        /// </summary>
        /// <param name="userMetadataUpdate">The user metadata update to be augmented</param>
        protected async void AugmentUserMetadataUpdate(IUserMetadataUpdate userMetadataUpdate)
        {
            // This method is async void, so exceptions other than the OperationCanceledException
            // caught below are not observed by any caller. The assertion throws before the first
            // await.
            AssertionHelper.NotNull(userMetadataUpdate, "userMetadataUpdate");
            
            //
            // Determine the augmentable metadata and exclude it to create the remaining metadata
            //
            var augmentableMetadata = userMetadataAugmenter.GetAugmentableMetadata(userMetadataUpdate.Metadata);
            // Except also removes duplicates, so repeated non-augmentable items appear only once
            // in the remaining update.
            var remainingMetadata = userMetadataUpdate.Metadata.Except(augmentableMetadata).ToList();

            //
            // If this update still contains remaining user metadata, queue a notification event with it now
            //
            if (remainingMetadata.Any())
            {
                var remainingUpdate = new UserMetadataUpdate(userMetadataUpdate.UserId, remainingMetadata);
                Logger.Verbose("Queuing declaration of non-augmented user metadata receival for update '{0}' with user metadata update '{1}'.", userMetadataUpdate, remainingUpdate);

                //
                // Queue the user metadata received event with the update containing non-augmented user metadata
                //
                this.EnqueueUserMetadataUpdateNotification(new UserMetadataUpdate(userMetadataUpdate.UserId, remainingMetadata));
            }
            else
            {
                Logger.Verbose("Skipping queuing declaration of non-augmented user metadata receival for update '{0}' as all metadata was determined to be augmentable.", userMetadataUpdate);
            }

            //
            // If there are augmentable updates, queue a user metadata augmentation operation and cause receival of an augmented user metadata update
            //
            if (augmentableMetadata.Any())
            {
                Logger.Verbose("Queueing asynchronous operation to augment user metadata for update '{0}' with augmentable metadata updates '{1}'.", userMetadataUpdate, string.Join(", ", augmentableMetadata));
                // The augmented result does not come back from this call; the operation publishes
                // it through the event receival provider, which this class listens to.
                var augmentOperation = augmentUserMetadataAsyncOperationFactory.CreateAugmentUserMetadataAsyncOperation(this.userMetadataAugmenter,
                    this.augmentedUserMetadataEventReceivalProvider, augmentableMetadata, userMetadataUpdate.UserId);

                try
                {
                    //
                    // Enqueue the augmentation operation and consistently use the user IDs as the metadata for buffer grouping of augment operations
                    //
                    await this.augmentUserMetadataAsyncOperationBuffer.EnqueueAsync(augmentOperation, userMetadataUpdate.UserId);
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellation, including the CancelAll performed in Dispose, is expected and
                    // is only logged.
                    Logger.Verbose("Failed to augment metadata for user '{0}' as an underlying operation was canceled. See the exception for details.", ex, userMetadataUpdate.UserId);
                }
            }
            else
            {
                Logger.Verbose("Skipping queuing asynchronous operation to augment user metadata for update '{0}' as no metadata was determined to be augmentable.", userMetadataUpdate);
            }
        }

        /// <summary>
        /// Queues a user metadata received event with the specified event arguments.
        /// </summary>
        /// <param name="userMetadataUpdate">The user metadata update in the notification</param>
        protected void EnqueueUserMetadataUpdateNotification(IUserMetadataUpdate userMetadataUpdate)
        {
            AssertionHelper.NotNull(userMetadataUpdate, "userMetadataUpdate");

            // The handler is read through a lambda when the queued event is raised, not when it is
            // enqueued, so subscribers added in between still receive it.
            this.eventRaisingQueue.Enqueue(this, () => UserMetadataReceived, new UserMetadataReceivedEventArgs(userMetadataUpdate));
        }
        #endregion
        #region Events

        /// <summary>
        /// Handles receival of an augmented user metadata update by queuing a user metadata received notification.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="consumableEventArgs">The event arguments containing the augmented user metadata update</param>
        private void OnAugmentedUserMetadataReceived(object sender, ConsumableEventArgs<IUserMetadataUpdate> consumableEventArgs)
        {
            IUserMetadataUpdate userMetadataUpdate = consumableEventArgs.EventData;
            Logger.Verbose("Handling receival of augmented user metadata update '{0}' by queuing declaration of user metata receival.", userMetadataUpdate);
            
            //
            // Queue user metadata received event with the augmented update
            //
            this.EnqueueUserMetadataUpdateNotification(userMetadataUpdate);
        }
        #endregion
    }
}
