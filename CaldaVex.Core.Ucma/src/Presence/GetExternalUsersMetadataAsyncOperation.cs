using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Collaboration.Connectors;


namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Defines an incremental tap operation for getting metadata for external users. The results of the operation will
    /// consist of a key/value pair with the key being a given user identifier and the value being the result of
    /// successfully querying for the external user's metadata in the form of a user metadata update.
    /// </summary>
    internal sealed class GetExternalUsersMetadataAsyncOperation : AbstractIncrementalAsyncOperation<string, IUserMetadataUpdate>
    {
        /// <summary>
        /// How long to wait for receiving user presence if the caller doesn't specify.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private readonly IPresenceSubscriptionManager presenceSubscriptionManager;
        private readonly ConcurrentList<string> userIds;
        private readonly object updatesLock = new object();


        public GetExternalUsersMetadataAsyncOperation(IPresenceSubscriptionManager presenceSubscriptionManager, IEnumerable<string> userIds,
            IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler) : base(progressHandler, Timeout)
        {
            AssertionHelper.NotNull(presenceSubscriptionManager, "presenceSubscriptionManager");
            AssertionHelper.NotNull(userIds, "userIds");

            this.presenceSubscriptionManager = presenceSubscriptionManager;
            // The IDs are copied into a list owned by this operation, so later changes to the
            // caller's sequence do not change the pending set.
            this.userIds = new ConcurrentList<string>(userIds);
        }


        /// <summary>
        /// Subscription failures are reported through CompleteWithException rather than thrown,
        /// since nothing awaits this method.
        /// </summary>
        protected override async void DoProcess()
        {
            Logger.Verbose("Beginning operation to fetch external user metadata for '{0}' users by validating given user IDs.", userIds.Count);

            var validUserIds = ProcessUserIds();
            // With no valid IDs nothing is subscribed, and the operation completes with just the
            // per-ID errors already added.
            if (!validUserIds.Any())
            {
                Logger.Verbose("Completing operation to get external user metadata immediately as there are no valid user IDs requested:", string.Join(",", userIds));
                Complete();
                return;
            }

            try
            {
                // Prime our presence event handlers to pick up the presence we expect to come as callback after subscribing
                // then subscribe and block waiting to complete subscription
                presenceSubscriptionManager.UserMetadataReceived += OnUserMetadataReceived;
                // The handler is attached before subscribing so metadata delivered during the
                // subscribe call is not missed.
                Logger.Verbose("Adding '{0}' valid external user targets as part of operation to fetch '{1}' total external user metadata.", validUserIds.Count(), userIds.Count);
                await presenceSubscriptionManager.SubscribeAsync(validUserIds, SubscriptionMode.Transient);
            }
            catch (ArgumentException argumentException)
            {
                // Subscription may fail because some of the params are invalid
                CompleteWithException(new ArgumentException("Failed to subscribe to external users for metadata retrieval. See the inner exception for details.", argumentException));
            }
            catch (InvalidOperationException invalidOperationException)
            {
                // Subscription may fail because we're not in a valid state, e.g. not authenticated
                CompleteWithException(new InvalidOperationException("Failed to subscribe to external users for metadata retrieval in the current state. See the inner exception for details.", invalidOperationException));
            }
            catch (PresencePublishSubscribeException publishSubscribeException)
            {
                // Subscription errors are wrapped with the SubscriptionFailed reason so callers
                // can tell them apart from bad arguments.
                CompleteWithException(new GetUserMetadataException("Failed subscribe to external users for metadata due to a subscription error. See the inner exception for details.", publishSubscribeException, GetUserMetadataFailureReason.SubscriptionFailed));
            }
        }


        protected override void OnComplete() {
            // Copying and clearing in one step means any later update finds no pending users. Only
            // users whose metadata never arrived are unsubscribed here, because received users are
            // unsubscribed one at a time as they arrive.
            var remainingUsers = userIds.ShallowCopyAndClear();
            if (remainingUsers.Any()) {
                Logger.Verbose("Handling completion of operation to fetch external user metadata by unsubscribing from '{0}' remaining external users.", remainingUsers.Count());
                TryUnsubscribeFromUsers(remainingUsers);
            } else {
                Logger.Verbose("Handling completion of operation to fetch external user metadata by taking no action as there are no remaining external users.", remainingUsers.Count());
            }
            // The handler is detached before the list is disposed. An event already in flight then
            // hits the ObjectDisposedException path in the handler.
            presenceSubscriptionManager.UserMetadataReceived -= OnUserMetadataReceived;
            userIds.Dispose();
        }


        // ReSharper disable once UnusedParameter.Local
        private static ValueOrError<IUserMetadataUpdate> MergeMetadataResults(string userId,
            ValueOrError<IUserMetadataUpdate> existingMetadataUpdate, ValueOrError<IUserMetadataUpdate> newMetadataUpdate)
        {
            // We just ignore the new value here
            AssertionHelper.NotNull(userId, "userId");
            AssertionHelper.NotNull(existingMetadataUpdate, "existingMetadataUpdate");
            AssertionHelper.NotNull(newMetadataUpdate, "newMetadataUpdate");
            // The first result recorded for a user wins, and any later update for the same user is
            // discarded.
            return existingMetadataUpdate;
        }


        /// <summary>
        /// Callers do not await this method. Unsubscribe failures are only logged, because a
        /// leftover subscription just produces extra notifications that are ignored.
        /// </summary>
        private async void TryUnsubscribeFromUsers(IEnumerable<string> targets) {
            AssertionHelper.NotNull(targets, "targets");
            try {
                await presenceSubscriptionManager.UnsubscribeAsync(targets);
            } catch (PresencePublishSubscribeException exception) {
                // We should rarely have issues unsubscribing and we can consider just logging and moving on
                // as if we fail to unsubscribe that will just cause more notifications we don't care about
                Logger.Error("Failed to unsubscribe to '{0}' external users after metadata fetch. See the exception for details.", exception, targets.Count());
            } catch (InvalidOperationException invalidOperationException) {
                // We should rarely have issues unsubscribing and we can consider just logging and moving on
                // as if we fail to unsubscribe that will just cause more notifications we don't care about
                Logger.Error("Failed to unsubscribe to '{0}' external users after metadata fetch. See the exception for details.", invalidOperationException, targets.Count());
            }
        }


        private void OnUserMetadataReceived(object sender, RemoteUserMetadataReceivedEventArgs userMetadataReceivedEventArgs)
        {
            var userMetadataUpdate = userMetadataReceivedEventArgs.Update;
            var userId = userMetadataUpdate.UserId;
            
            Logger.Verbose("Beginning handling metadata update for user '{0}' in operation to fetch metadata for external users.", userId);
            int remainingUpdates;
            // The count, the removal and the result of one update are taken under one lock, so of
            // updates arriving together on different threads only the last sees a count of 1, and
            // by then the others have added their results.
            lock (updatesLock) {
                try {
                    // The count is read before the removal below, so it still includes this user. A
                    // value of 1 therefore means this update was the last one pending. For example,
                    // with 3 pending it logs 2 remaining and does not complete.
                    remainingUpdates = userIds.Count;
                    // Remove returns false for a repeat update for a user already handled, for a user
                    // never requested, and for any update arriving after OnComplete has cleared the
                    // list.
                    if (!userIds.Remove(userId)) {
                        // This update isn't for a user we care anymore
                        Logger.Verbose("Ignoring metadata update for user '{0}' in operation to fetch metadata for '{1}' external users as the user is not a pending user.", 
                            userMetadataUpdate.UserId, remainingUpdates);
                        return;
                    }
                } catch (ObjectDisposedException disposedException) {
                    // We're done so just ignore this
                    Logger.Verbose("Abandoning handling metadata update for user '{0}' in operation to fetch metadata for external users as the operation has been completed.", 
                        disposedException, userId);
                    return;
                }

                // Graceful shutdown => add our results, mark the update as consumed and complete
                Logger.Verbose("Adding results for external user '{0}' after receiving metadata update '{1}', trying to complete operation and marking event as consumed. There will now be now '{2}' external users pending metadata.",
                    userId, userMetadataUpdate.Metadata, remainingUpdates);
                // The merge callback decides what happens if a result already exists for this user.
                AddResults(new KeyValuePair<string, IUserMetadataUpdate>(userId, userMetadataUpdate).ToEnumerable(), MergeMetadataResults);
            }
            // Since we've gotten the meta data we want for this user, there's no reason for us to pay attention to ongoing presence
            // updates for them and we should unsubscribe from their presence
            TryUnsubscribeFromUsers(userId.ToEnumerable());
            if (remainingUpdates == 1) {
                Logger.Verbose("Completing operation to retrieve external user metadata as there are no remaining updates after user '{0}'.", userId);
                Complete();
            } else {
                Logger.Verbose("Skipping completing operation to retrieve external user metadata as there are still '{0}' remaining updates after user '{1}'.", remainingUpdates - 1 ,userId);
            }
        }


        /// <summary>
        /// Validates all of the current user IDs, purging any that aren't valid and produce an error for each for this operation.
        /// </summary>
        private IEnumerable<string> ProcessUserIds()
        {
            var validTargets = new List<string>();
            var invalidUserIdErrors = new Dictionary<string, Exception>();

            // The loop walks a copy because entries are removed from the live list inside it.
            foreach (var userId in userIds.ShallowCopy())
            {
                try
                {
                    var normalizedUserId = ChatIdHelper.NormalizeAndValidate(userId, ChatType.Private);
                    validTargets.Add(normalizedUserId);
                    // The pending list keeps the normalized ID, the form in which the metadata
                    // updates name the user.
                    userIds.Remove(userId);
                    userIds.Add(normalizedUserId);
                }
                catch (ArgumentException validationError)
                {
                    Logger.Verbose("Marking result of retrieving external user metadata for user '{0}' out of a total of '{1}' as failed as the user ID is invalid.",
                        userId, userIds.Count);
                    // Invalid IDs are removed from the pending list so the completion count only
                    // tracks users who were actually subscribed. If one were left in, the
                    // operation could only finish by timeout.
                    userIds.Remove(userId);
                    // An ID given more than once keeps one error, the repeat overwriting the first.
                    invalidUserIdErrors[userId] = new GetUserMetadataException("Failed to get user metadata for external user '" + userId + "' as the user ID is invalid. See the inner exception for details.", validationError, GetUserMetadataFailureReason.InvalidUserId);
                }
            }

            if (invalidUserIdErrors.Count > 0) {
                Logger.Verbose("Adding '{0}' invalid user ID errors out of a total of '{1}' for user metadata fetch.", invalidUserIdErrors.Count, validTargets.Count + invalidUserIdErrors.Count);
                // Each invalid ID is reported as its own error, keyed by the ID as given.
                AddErrors(invalidUserIdErrors);
            } else {
                Logger.Verbose("Skipping adding invalid user ID errors for user metadata fetch as all '{0}' are valid.", validTargets.Count);
            }

            return validTargets;
        }

    }
}
