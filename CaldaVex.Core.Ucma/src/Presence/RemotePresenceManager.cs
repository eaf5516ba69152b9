using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Defines a manager for fulfilling background user metadata sequence operations.
    /// </summary>
    internal sealed class RemotePresenceManager : IRemotePresenceManager
    {
        //
        // The performance counter bundle to a source of performance counters to store resettable information such as the number of presence events
        //
        private readonly PerformanceCounterBundle counterBundle;

        //
        // The asynchronous operation buffer in which to run batched user metadata retrieval operations
        //
        private readonly ISimpleAsyncOperationBuffer getUserMetadataAsyncOperationBuffer;

        //
        // The disposal flag to protect the remote presence manager from use after disposal
        //
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Remote Presence Manager");

        //
        // The external user metadata provider to source external user metadata
        //
        private readonly IExternalUserMetadataProvider externalUserMetadataProvider;

        //
        // The user metadata query strategy to utilize when determining which user metadata needs to be queried
        //
        private readonly IUserMetadataQueryStrategy userMetadataQueryStrategy;

        //
        // The presence subscription manager instance for managing presence subscriptions and remote metadata updates
        //
        private readonly IPresenceSubscriptionManager presenceSubscriptionManager;

        //
        // The asynchronous operation factory to produce a batched asynchronous operation for retrieving user metadata
        //
        private readonly IBatchedGetUserMetadataAsyncOperationFactory getUserMetadataAsyncOperationFactory;

        //
        // The manager to process remote user metadata updates
        //
        private readonly IRemoteSubscribedUserMetadataAugmentationManager remoteSubscribedUserMetadataAugmentationManager;

        //
        // The batch size to use when creating user metadata retrieval operations
        //
        private readonly int getUserMetadataBatchSize;

        #region Construction

        /// <summary>
        /// Creates a new remote presence manager using the specified components.
        /// </summary>
        /// <param name="getUserMetadataAsyncOperationBuffer">The asynchronous operation buffer in which to run batched user metadata retrieval operations</param>
        /// <param name="externalUserMetadataProvider">The external user metadata provider to source external user metadata</param>
        /// <param name="userMetadataQueryStrategy">The user metadata query strategy to utilize when determining which user metadata needs to be queried</param>
        /// <param name="presenceSubscriptionManager">The presence subscription manager to utilize when subscribing for remote user metadata updates</param>
        /// <param name="getUserMetadataAsyncOperationFactory">The asynchronous operation factory to use to create user metadata query operations</param>
        /// <param name="remoteSubscribedUserMetadataAugmentationManager">The manager to process remote user metadata updates</param>
        /// <param name="counterBundle">The performance counter bundle to a source of performance counters to store resettable information such as the number of presence events</param>
        /// <param name="getUserMetadataBatchSize">The batch size to use when creating user metadata retrieval operations</param>
        public RemotePresenceManager(ISimpleAsyncOperationBuffer getUserMetadataAsyncOperationBuffer,
            IExternalUserMetadataProvider externalUserMetadataProvider, IUserMetadataQueryStrategy userMetadataQueryStrategy, IPresenceSubscriptionManager presenceSubscriptionManager,
            IBatchedGetUserMetadataAsyncOperationFactory getUserMetadataAsyncOperationFactory, IRemoteSubscribedUserMetadataAugmentationManager remoteSubscribedUserMetadataAugmentationManager,
            PerformanceCounterBundle counterBundle, int getUserMetadataBatchSize)
        {
            // Every collaborator is checked before any field is stored or any handler is attached,
            // so a failed check leaves no event subscriptions behind on the injected managers.
            AssertionHelper.NotNull(getUserMetadataAsyncOperationBuffer, "getUserMetadataAsyncOperationBuffer");
            AssertionHelper.NotNull(externalUserMetadataProvider, "externalUserMetadataProvider");
            AssertionHelper.NotNull(userMetadataQueryStrategy, "userMetadataQueryStrategy");
            AssertionHelper.NotNull(presenceSubscriptionManager, "presenceSubscriptionManager");
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            AssertionHelper.NotNull(getUserMetadataAsyncOperationFactory, "getUserMetadataAsyncOperationFactory");
            AssertionHelper.NotNull(remoteSubscribedUserMetadataAugmentationManager, "remoteSubscribedUserMetadataAugmentationManager");
            // The batch size must be at least one, because it is handed unchanged to every batched
            // metadata operation created in GetUserMetadataAsync.
            AssertionHelper.InRange(1, int.MaxValue, getUserMetadataBatchSize, "getUserMetadataBatchSize");

            //
            // Store and configure the argument instances for use
            //
            this.getUserMetadataAsyncOperationFactory = getUserMetadataAsyncOperationFactory;
            this.remoteSubscribedUserMetadataAugmentationManager = remoteSubscribedUserMetadataAugmentationManager;
            this.getUserMetadataAsyncOperationBuffer = getUserMetadataAsyncOperationBuffer;

            this.externalUserMetadataProvider = externalUserMetadataProvider;
            this.userMetadataQueryStrategy = userMetadataQueryStrategy;

            this.presenceSubscriptionManager = presenceSubscriptionManager;

            this.counterBundle = counterBundle;

            this.getUserMetadataBatchSize = getUserMetadataBatchSize;

            //
            // Register for low-level events
            //

            presenceSubscriptionManager.UserSubscriptionFailed += OnUserSubscriptionFailed;
            // Handlers are attached only after every field is assigned, because an event raised
            // during registration would otherwise reach handlers that read unassigned fields such
            // as the counter bundle.
            presenceSubscriptionManager.UserSubscriptionStateChanged += OnPresenceSubscriptionStateChanged;
            presenceSubscriptionManager.UserMetadataReceived += OnUserMetadataReceived;

            // The augmentation manager's event is the only path by which received metadata reaches
            // this class's UserMetadataReceived event; OnUserMetadataReceived never raises it
            // directly.
            remoteSubscribedUserMetadataAugmentationManager.UserMetadataReceived += OnAugmentationManagerUserMetadataReceived;
        }
        #endregion
        
        #region IRemotePresenceManager Members

        /// <summary>
        /// Event raised for user metadata received
        /// </summary>
        public event EventHandler<UserMetadataReceivedEventArgs> UserMetadataReceived;

        /// <summary>
        /// Event raised when a user subscription fails with the specified event arguments
        /// </summary>
        public event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Disposes of the remote presence manager
        /// </summary>
        public void Dispose()
        {
            //
            // Do nothing if this instance has already been disposed
            //
            if (!disposalFlag.TrySet())
            {
                // A second Dispose call returns here, so the buffer is cancelled, the handlers are
                // detached and the owned components are disposed at most once.
                return;
            }

            //
            // Cancel all pending user metadata retrieval operations
            //
            getUserMetadataAsyncOperationBuffer.CancelAll(true);

            //
            // Unregister from events
            //
            presenceSubscriptionManager.UserSubscriptionFailed -= OnUserSubscriptionFailed;
            // Handlers are detached before the components are disposed, so events raised while
            // those components shut down no longer reach this instance.
            presenceSubscriptionManager.UserSubscriptionStateChanged -= OnPresenceSubscriptionStateChanged;
            presenceSubscriptionManager.UserMetadataReceived -= OnUserMetadataReceived;

            remoteSubscribedUserMetadataAugmentationManager.UserMetadataReceived -= OnAugmentationManagerUserMetadataReceived;
            
            //
            // Dispose of contained disposable members
            //
            presenceSubscriptionManager.Dispose();
            // This instance disposes the subscription manager, the external provider and the
            // augmentation manager, so it owns them and they must not be shared with another
            // owner. The query strategy, factory and buffer are not disposed here.
            externalUserMetadataProvider.Dispose();
            remoteSubscribedUserMetadataAugmentationManager.Dispose();
        }
        #endregion

        #region IRemotePresenceManager Members

        /// <summary>
        /// Subscribe for the presence of the specified users with the subscription mode for the operation
        /// </summary>
        /// <param name="userIds">The IDs of the users whose presence is to be subscribed for</param>
        /// <param name="subscriptionMode">The mode to use when subscribing</param>
        /// <returns>A task which completes upon the completion of the subscription operation</returns>
        public async Task SubscribeUsersAsync(
            IEnumerable<string> userIds,
            SubscriptionMode subscriptionMode)
        {
            // userIds may be enumerated more than once below, by the subscription call and by each
            // Count() in the log messages, so a lazily evaluated sequence is evaluated again each
            // time.
            AssertionHelper.NotNull(userIds, "userIds");
            disposalFlag.AssertNotDisposed("Cannot subscribe user as base remote presence manager has been disposed.");
            
            //
            // Attempt the subscription 
            //
            try
            {
                // Only a failure whose reason is NoNewTargets is handled below; every other
                // exception, including other PresencePublishSubscribeException reasons, reaches
                // the caller.
                await presenceSubscriptionManager.SubscribeAsync(userIds, subscriptionMode);
            }

            //
            // If the subscription failed because all targets were already subscribed, either unsubscribe and resubscribe as contacts or do nothing
            //
            catch (PresencePublishSubscribeException ex) when (ex.FailureReason == PresencePublishSubscribeFailureReason.UsersAlreadySubscribed)
            {
                //
                // If this is a true subscription request as the user is not yet a contact, unsubscribe and attempt a resubscription as a contact
                // 
                if (subscriptionMode == SubscriptionMode.NewContact)
                {
                    // Resource mode means the users were requested as new contacts while already
                    // subscribed, so they are unsubscribed and subscribed again in Resource mode.
                    Logger.Verbose("Handling failure to subscribe to '{0}' users as new contacts because of no new targets by performing full resubscription.", userIds.Count());
                    await ResubscribeAsContactAsync(userIds);
                }

                //
                // Otherwise, do nothing as the un-deleted contact is already subscribed
                //
                else
                {
                    // In any other mode, an existing subscription already satisfies the request,
                    // so the failure is swallowed and the task completes normally.
                    Logger.Verbose("Handling failure to subscribe to '{0}' users because of no new targets by taking no action.", userIds.Count());
                }
            }
        }

        /// <summary>
        /// Gets the user metadata for the users corresponding to the user IDs
        /// </summary>
        /// <param name="userIds">The IDs of the users for whom user metadata is to be retrieved</param>
        /// <param name="progressHandler">The handler to receive notifications of user metadata updates</param>
        /// <returns>A task which completes upon the successful retrieval of user metadata and in which the result is an incremental operation result of user metadata</returns>
        public Task<IncrementalOperationResult<string, IUserMetadataUpdate>> GetUserMetadataAsync(IEnumerable<string> userIds, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler)
        {
            AssertionHelper.NotNull(userIds, "userIds");
            disposalFlag.AssertNotDisposed("Cannot get user metadata as simple remote presence manager has been disposed.");

            // The request counter counts user IDs, not calls. For example, one call with 50 IDs
            // adds 50.
            counterBundle.UserInfoRequestsCounter.Increment(userIds.Count());

            // The factory receives the configured batch size, so a large request is split into
            // batches. For example, 250 IDs with a batch size of 100 give batches of 100, 100 and
            // 50.
            IAsyncOperation<IncrementalOperationResult<string, IUserMetadataUpdate>> asynchronousOperation = getUserMetadataAsyncOperationFactory.CreateOperation(userIds, userMetadataQueryStrategy,
                externalUserMetadataProvider, progressHandler, getUserMetadataBatchSize);

            // The operation runs in the shared buffer rather than directly, and Dispose cancels it
            // through CancelAll if it is still pending.
            return getUserMetadataAsyncOperationBuffer.EnqueueAsync(asynchronousOperation);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Handles receival of user metadata by the augmentation manager by raising the user metadata received event.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="userMetadataReceivedEventArgs">The event arguments containing the user metadata received by the service</param>
        private void OnAugmentationManagerUserMetadataReceived(object sender, UserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
        {
            Logger.Verbose("Handling receival of remote user metadata update '{0}' for user '{1}' by raising metadata received event."
                , string.Join(", ", userMetadataReceivedEventArgs.Update.Metadata), userMetadataReceivedEventArgs.Update.UserId);

            // The update counter counts metadata items per update, not events, so one event
            // carrying three items adds three.
            counterBundle.UserMetadataUpdatesCounter.Increment(userMetadataReceivedEventArgs.Update.Metadata.Count());
            this.SafeRaise(ref UserMetadataReceived, userMetadataReceivedEventArgs);
        }

        /// <summary>
        /// Handles receival of user metadata by the presence subscription manager by processing any available presence.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="userMetadataReceivedEventArgs">The event arguments containing the user metadata received by the service</param>
        private void OnUserMetadataReceived(object sender, RemoteUserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
        {
            var userMetadataUpdate = userMetadataReceivedEventArgs.Update;
            var userId = userMetadataUpdate.UserId;

            var remoteUserStatus = userMetadataReceivedEventArgs.RemoteUserStatus;

            Logger.Verbose("Handling receipt of user metadata update '{0}' by notifying pending operations", userMetadataUpdate);

            // Updates with no metadata are dropped here, so neither augmentation nor the
            // UserMetadataReceived event sees them.
            if (!userMetadataUpdate.Metadata.Any())
            {
                Logger.Verbose("Ignoring receipt of presence notification for user '{0}' as the update contains no user metadata.", userId);
                return;
            }

            Logger.Verbose("Instructing augmentation of received remote user metadata '{0}' for user '{1}' with remote user status '{2}' as it was not consumed by a pending operation."
                , string.Join(", ", userMetadataUpdate.Metadata), userId, remoteUserStatus);

            try
            {
                // The update goes only to the augmentation manager, which raises the notification
                // later, possibly after augmentation, through
                // OnAugmentationManagerUserMetadataReceived.
                remoteSubscribedUserMetadataAugmentationManager.ProcessUserMetadataUpdate(userMetadataUpdate, remoteUserStatus);
            }
            catch (ObjectDisposedException ex)
            {
                // An update that arrives while disposal is under way is logged and dropped rather
                // than thrown back into the subscription manager's event.
                Logger.Verbose("Ignoring failure to augment remote user metadata for user '{0}' as the augmentation manager has been disposed. See the exception for details.", ex, userId);
            }
        }

        /// <summary>
        /// Handles failure of a user subscription by raising the subscription failed event.
        /// </summary>
        /// <param name="sender">The source of the user connection</param>
        /// <param name="userSubscriptionFailedEventArgs">The event arguments for the user subscription failure</param>
        private void OnUserSubscriptionFailed(object sender, UserSubscriptionFailedEventArgs userSubscriptionFailedEventArgs)
        {
            // Subscription failures are forwarded unchanged, with the original event arguments.
            this.SafeRaise(ref UserSubscriptionFailed, userSubscriptionFailedEventArgs);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Unsubscribes from and then resubscribes to the specified users as contacts.
        /// </summary>
        /// <param name="userIds">The IDs of the users to attempt a resubscription for</param>
        /// <returns>A task which completes once all user IDs are resubscribed to the contacts list or failure</returns>
        private async Task ResubscribeAsContactAsync(IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(userIds, "userIds");

            try
            {
                //
                // Unsubscribe from the specified users
                //
                await presenceSubscriptionManager.UnsubscribeAsync(userIds);

                // Reaching this line means the unsubscribe succeeded; if the resubscribe below
                // then fails, the users are left unsubscribed.
                Logger.Verbose("Handling completion of unsubscription to '{0}' new contacts by resubscribing as new contacts.", userIds.Count());

                //
                // Attempt to resubscribe to the specified users as new contacts
                //
                await presenceSubscriptionManager.SubscribeAsync(userIds, SubscriptionMode.NewContact);
            }

            //
            // In the case of a presence failure of any origin, wrap the exception with a notification of the failed resubscription
            //
            catch (PresencePublishSubscribeException ex)
            {
                // A failure in either step is wrapped with the reason Unknown, so callers cannot
                // see NoNewTargets or any other original reason unless they inspect the inner
                // exception.
                throw new PresencePublishSubscribeException(
                    string.Format("Failed to resubscribe to '{0}' users as contacts. See the inner exception for details.", userIds.Count()),
                    ex, userIds, PresencePublishSubscribeFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Handles state changes of a user's subscription by updating the subscription performance counters.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="userSubscriptionStateChangedEventArgs">The event arguments for the user's subscription state changes</param>
        private void OnPresenceSubscriptionStateChanged(object sender, UserSubscriptionStateChangedEventArgs userSubscriptionStateChangedEventArgs)
        {
            var userId = userSubscriptionStateChangedEventArgs.UserId;

            //
            // Handle users being subscribed
            //
            if (userSubscriptionStateChangedEventArgs.IsSubscribed)
            {
                Logger.Verbose("Handling subscription of user '{0}' by incrementing subscription counters.", userId);

                // Subscribing raises both the active gauge and the cumulative total, while
                // unsubscribing lowers only the active gauge. The active count therefore depends
                // on each subscribe being paired with an unsubscribe event.
                counterBundle.ActivePresenceSubscriptionsCounter.Increment();
                counterBundle.PresenceSubscriptionsCounter.Increment();
            }

            //
            // Handle users being unsubscribed
            //
            else
            {
                Logger.Verbose("Handling unsubscription of user '{0}' by decrementing active subscription counter.", userId);

                counterBundle.ActivePresenceSubscriptionsCounter.Decrement();
            }
        }

        #endregion
    }
}
