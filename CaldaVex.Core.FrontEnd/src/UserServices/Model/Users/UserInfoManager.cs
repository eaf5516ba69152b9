/*
 * Keeps each user model's subscription state in step with two connector operations: a batched user
 * metadata fetch and a transient presence subscription. GetUserInfo adds missing models and keeps
 * only users still in Initial state. It appends unseen ones to a shared pending list and asks the
 * timer to run DoGetUserInfo, which drains the list, marks those users UserInfo, fetches metadata
 * with retries and writes each progress batch into the models. Subscribe marks users Subscribed
 * before awaiting the connector and restores each user's earlier state on the failures it catches.
 * A failed fetch returns users to Initial so a later GetUserInfo call can queue them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
    /// <summary>
    /// A manager of user information.
    /// </summary>
    internal sealed class UserInfoManager : IUserInfoManager, IDisposable
    {
        /// <summary>
        /// Holds the per-user models whose SubscriptionState drives every skip, queue and revert
        /// decision in this class.
        /// </summary>
        private readonly IUserModelCollection userModelCollection;
        private readonly IConnector connector;
        private readonly IIncrementalOperationRetryProvider operationRetryProvider;
        private readonly IScheduledTaskTimer scheduledTaskTimer;
        /// <summary>
        /// User IDs queued by GetUserInfo since the last DoGetUserInfo run; GetUserInfo appends to
        /// it and DoGetUserInfo reads and clears it, so its contents are the next fetch batch.
        /// </summary>
        private readonly List<string> cumulativeNonUserInfodUsers;

        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="userModelCollection">The collection of user models.</param>
        /// <param name="connector">The connector.</param>
        /// <param name="operationRetryProvider">The operation retry provider.</param>
        /// <param name="scheduledTaskTimer">The timer to schedule the task to retrieve user info in response to high presence activity.</param>
        public UserInfoManager(IUserModelCollection userModelCollection, IConnector connector, IIncrementalOperationRetryProvider operationRetryProvider, IScheduledTaskTimer scheduledTaskTimer)
        {
            AssertionHelper.NotNull(userModelCollection, nameof(userModelCollection));
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(operationRetryProvider, nameof(operationRetryProvider));
            AssertionHelper.NotNull(scheduledTaskTimer, nameof(scheduledTaskTimer));

            this.userModelCollection = userModelCollection;
            this.connector = connector;
            this.operationRetryProvider = operationRetryProvider;
            this.scheduledTaskTimer = scheduledTaskTimer;
            this.cumulativeNonUserInfodUsers = new List<string>();

            // The fetch task is registered once here; GetUserInfo only calls Schedule, so every ID
            // queued before a run starts is fetched in that single DoGetUserInfo call.
            this.scheduledTaskTimer.SetTask(new SchedulableActionTask("cumulative user info fetch", DoGetUserInfo));
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Only the timer is released; IDs still pending in the list are neither fetched nor
            // cleared.
            this.scheduledTaskTimer.Dispose();
        }

        /// <inheritdoc />
        public void GetUserInfo(IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(userIds, nameof(userIds));

            // Duplicates differing only in case collapse to one ID, e.g. "Ann", "ann", "Bo" gives
            // two IDs with "Ann" kept as the first seen.
            var distinctUserIds = userIds.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            Logger.Verbose(
                "Beginning fetching user info for '{0}' users of a total of '{1}' requested users by ensuring users exist in the model.",
                distinctUserIds.Count,
                userIds.Count());
            // Models must exist before the GetModel calls below read their subscription state.
            this.EnsureUserModelsExist(distinctUserIds);

            // do a little optimization by not queueing calls to fetch user info for users that already have user info
            var nonUserInfodUsers = distinctUserIds.Where(userId => 
                    this.userModelCollection.GetModel(userId).SubscriptionState == SubscriptionState.Initial)
                .ToList();
            // Users not in Initial, whether UserInfo (fetch queued or running) or Subscribed, are
            // only reported in the log and not queued again.
            var userInfodUsers = distinctUserIds.Except(nonUserInfodUsers).ToList();

            // An empty input also ends here, with no scheduling.
            if (!nonUserInfodUsers.Any())
            {
                Logger.Verbose(
                    "Abandoning fetching user info for '{0}' users as all users have had user info fetched.",
                    distinctUserIds.Count);
                return;
            }

            // Uses the default case-sensitive comparer; e.g. pending [a, b] and Initial users [b,
            // c] give [c], and if the result is empty an earlier Schedule already covers them.
            var newNonUserInfodUsers = nonUserInfodUsers.Except(this.cumulativeNonUserInfodUsers).ToList();
            if (!newNonUserInfodUsers.Any())
            {
                Logger.Verbose(
                    "Abandoning fetch user info for '{0}' users as a fetch for their info has already been scheduled.",
                    distinctUserIds.Count);
                return;
            }

            // The list only grows here until DoGetUserInfo clears it, so one run can cover IDs
            // from many calls.
            this.cumulativeNonUserInfodUsers.AddRange(newNonUserInfodUsers);
            Logger.Verbose(
                "Scheduling accumulated user metadata fetch for '{0}' users after adding '{1}' additional users to be fetched: '{2}' and marking users with user-info subscription state. '{3}' users have been ignored as user info has already been fetched: '{4}'.",
                this.cumulativeNonUserInfodUsers.Count,
                newNonUserInfodUsers.Count,
                string.Join(", ", nonUserInfodUsers),
                userInfodUsers.Count,
                string.Join(", ", userInfodUsers));
            // Called only when at least one new ID was added, so repeated requests for queued
            // users do not trigger the timer again.
            this.scheduledTaskTimer.Schedule();
        }

        /// <inheritdoc />
        public async void Subscribe(IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(userIds, nameof(userIds));

            // Same case-insensitive de-duplication as GetUserInfo, so each model is marked and
            // reverted at most once.
            var distinctUserIds = userIds.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            Logger.Verbose(
                "Beginning subscribing to '{0}' users of a total of '{1}' requested users by ensuring users exist in the model.",
                distinctUserIds.Count,
                userIds.Count());
            this.EnsureUserModelsExist(distinctUserIds);

            // IDs whose model throws InvalidModelStateException are left out here, so they fall
            // into the already-subscribed list below and are not subscribed.
            var nonSubscribedUserIds = this.GetNonSubscribedUsers(distinctUserIds);
            var alreadySubscribedUserIds = distinctUserIds.Except(nonSubscribedUserIds).ToList();
            if (!nonSubscribedUserIds.Any())
            {
                Logger.Verbose(
                    "Abandoning subscribing to '{0}' users as all users have been subscribed.",
                    distinctUserIds.Count);
                return;
            }

            Logger.Verbose(
                "Subscribing to '{0}' users: '{1}' and marking users with subscription subscription state. '{2}' users have been ignored as subscription has already been performed: '{3}'.",
                nonSubscribedUserIds.Count,
                string.Join(", ", nonSubscribedUserIds),
                alreadySubscribedUserIds.Count,
                string.Join(", ", alreadySubscribedUserIds));

            // it is probably not desirable to temporarily transition these back to the user info subscription state temporarily
            // while this is in flight as it will cause churn in event publication and the state will be updated when this
            // is done anyway (one direction or the other)
            var previousSubscriptionStates = nonSubscribedUserIds.ToDictionary(userId => userId, userId => this.userModelCollection.GetModel(userId).SubscriptionState);
            // The snapshot of previous states must be taken before this loop overwrites them;
            // taken afterwards, a revert would only restore Subscribed.
            foreach (var userId in nonSubscribedUserIds)
            {
                // Users are marked Subscribed before the call completes, so a second Subscribe
                // call made meanwhile skips them. A failed call puts back the state each had before.
                this.userModelCollection.GetModel(userId).UpdateSubscriptionState(SubscriptionState.Subscribed);
            }

            // Only the four exception types caught below restore the earlier states; any other
            // exception leaves the caller of this async void method without a task to observe, and
            // users stay marked Subscribed.
            try
            {
                // On success nothing else changes, because the models were already marked
                // Subscribed before the await.
                await this.connector
                    .SubscribeUsersAsync(nonSubscribedUserIds, SubscriptionMode.Transient);

                Logger.Verbose("Handling completion of subscription to '{0}' users by taking no action.", nonSubscribedUserIds.Count);
            }
            catch (ArgumentException exception)
            {
                Logger.Error(
                    "Failed to subscribe to '{0}' users '{1}' because an argument was invalid. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
                // Each revert restores the exact state recorded per user, e.g. a user previously
                // in UserInfo goes back to UserInfo, not to Initial.
                this.RevertSubscriptionState(previousSubscriptionStates);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error(
                    "Failed to subscribe to '{0}' users '{1}' as the operation is invalid in the current state. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
                this.RevertSubscriptionState(previousSubscriptionStates);
            }
            catch (PresencePublishSubscribeException exception)
            {
                Logger.Error(
                    "Failed to subscribe to '{0}' users '{1}'. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
                this.RevertSubscriptionState(previousSubscriptionStates);
            }
            catch (TimeoutException exception)
            {
                Logger.Error(
                    "Failed to subscribe to '{0}' users '{1}' as the operation timed out. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
                this.RevertSubscriptionState(previousSubscriptionStates);
            }
        }

        /// <summary>
        /// Accepts TimeoutException, and GetUserMetadataException only with reason TimedOut or
        /// Unknown; every other exception or failure reason returns false. The retry provider gets
        /// it as both retry predicates, and DoGetUserInfo reuses it to sort recorded errors.
        /// </summary>
        private static bool ShouldRetryQuery(Exception exception)
        {
            // need to be careful here as we don't want to block for an extended amount of time because the server is not supporting these
            // operations or waiting unnecessarily
            // NOTE: Do not retry on OCE as this implies this has been cancelled or disposed, in which case we should also cancel all retry.
            var getUserMetadataException = exception as GetUserMetadataException;
            return exception is TimeoutException ||
                   (getUserMetadataException != null &&
                    (getUserMetadataException.FailureReason == GetUserMetadataFailureReason.TimedOut ||
                     getUserMetadataException.FailureReason == GetUserMetadataFailureReason.Unknown));
        }

        /// <summary>
        /// Returns, in input order, the IDs whose model is not Subscribed; an ID whose model read
        /// throws InvalidModelStateException is logged and omitted, so callers act on it as if it
        /// were subscribed.
        /// </summary>
        private IList<string> GetNonSubscribedUsers(IEnumerable<string> userIds)
        {
            var nonSubscribedUserIds = new List<string>();
            foreach (var userId in userIds)
            {
                try
                {
                    if (this.userModelCollection.GetModel(userId).SubscriptionState != SubscriptionState.Subscribed)
                    {
                        nonSubscribedUserIds.Add(userId);
                    }
                }
                catch (InvalidModelStateException exception)
                {
                    Logger.Error(
                        "Failed to determine whether user '{0}' is not subscribed in user info manager as an invalid model state was encountered. See the exception for details.",
                        exception,
                        userId);
                }
            }

            return nonSubscribedUserIds;
        }

        /// <summary>
        /// Does the work of getting the user info for all the queued users periodically as a schedulable task.
        /// </summary>
        private async void DoGetUserInfo()
        {
            // Count is taken before filtering so the log can report how many queued users are
            // skipped, e.g. 5 queued and 3 unsubscribed logs 2.
            var originalCumulativeNonUserInfodUsersCount = this.cumulativeNonUserInfodUsers.Count;
            // Users subscribed after being queued are dropped from the fetch and keep their
            // Subscribed state.
            var nonSubscribedUserIds = this.GetNonSubscribedUsers(this.cumulativeNonUserInfodUsers);

            Logger.Verbose(
                "Resetting cumulative non-user info'd users and beginning scheduled task to fetch user info for '{0}' unsubscribed user IDs as '{1}' users are now subscribed",
                nonSubscribedUserIds.Count,
                originalCumulativeNonUserInfodUsersCount - nonSubscribedUserIds.Count);
            // Cleared before the await so GetUserInfo calls made during the fetch start a new
            // batch and schedule another run instead of being absorbed by this one.
            this.cumulativeNonUserInfodUsers.Clear();

            // Marking UserInfo before the await stops GetUserInfo from queueing these users again
            // while the fetch runs, since it keeps only Initial users.
            foreach (var userId in nonSubscribedUserIds)
            {
                this.userModelCollection.GetModel(userId).UpdateSubscriptionState(SubscriptionState.UserInfo);
            }

            try
            {
                // Each progress batch is applied synchronously through OnUserMetadataProgress as
                // it arrives; the returned result is read below through its Values and Errors,
                // both keyed by user ID.
                var result = await this.operationRetryProvider.ExecuteAndRetryAsync(
                    nonSubscribedUserIds,
                    new SynchronousProgress<QueryProgressNotification<string, IUserMetadataUpdate>>(this.OnUserMetadataProgress),
                    this.connector.GetUserMetadataAsync,
                    update => false,
                    ShouldRetryQuery,
                    ShouldRetryQuery,
                    "get users metadata");

                // IDs for which the result recorded an error.
                var retriedUserIds = result.Errors.Keys.ToList();
                // IDs with neither a value nor an error, matched case-insensitively; e.g.
                // requested [a, b, c, d], values {a}, errors {b: timeout, c: other failure} gives
                // [d].
                var failedUserIds = nonSubscribedUserIds.Except(result.Values.Keys, StringComparer.OrdinalIgnoreCase).Except(retriedUserIds, StringComparer.OrdinalIgnoreCase).ToList();
                // Despite the name, this keeps error IDs whose exception ShouldRetryQuery accepts,
                // i.e. timeouts and TimedOut or Unknown metadata failures; in the example above
                // that is [b].
                var nonRetriedUserIdsThatStillFailed = result.Errors.Where(kvp => ShouldRetryQuery(kvp.Value)).Select(kvp => kvp.Key).ToList();
                // Error IDs whose exception ShouldRetryQuery rejects, [c] in the example; they are
                // only logged and keep the UserInfo state.
                var retriedUserIdsNotStillFailed = retriedUserIds.Except(nonRetriedUserIdsThatStillFailed).ToList();
                // In the example [d] and [b] are reverted to Initial, while a stays UserInfo with
                // its metadata already applied through progress.
                if (failedUserIds.Any() || nonRetriedUserIdsThatStillFailed.Any())
                {
                    Logger.Verbose(
                        "Handling completion of fetch of user info for '{0}' users by reverting user info state for '{1}' missing users and '{2}' failed users and abandoning retry for {3} due to unrecoverable failures.",
                        nonSubscribedUserIds.Count,
                        failedUserIds.Count,
                        nonRetriedUserIdsThatStillFailed.Count,
                        retriedUserIdsNotStillFailed.Any() ? $"'{string.Join(",", retriedUserIdsNotStillFailed)}'" : "no users");

                    // Missing and failed users go back to Initial so a later GetUserInfo can queue
                    // them again. A fetch that throws below puts all of them back the same way,
                    // unless the connector does not support it or it was cancelled.
                    this.RevertSubscriptionStateToInitial(failedUserIds.Concat(nonRetriedUserIdsThatStillFailed));
                }
                else
                {
                    // Every ID has a value here, because any ID without a value is either missing
                    // or in Errors, and any ID in Errors either triggers the revert branch or is a
                    // rejected error that is only logged.
                    Logger.Verbose("Handling completion of fetch of user info for '{0}' users by taking no action as all user info was retrieved", nonSubscribedUserIds.Count);
                }
            }
            catch (NotSupportedException exception)
            {
                // No revert here, so these users stay in UserInfo and later GetUserInfo calls skip
                // them as non-Initial.
                Logger.Error(
                    "Failed to fetch user info for '{0}' users '{1}' because the connector method was not supported. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
            }
            catch (ArgumentException exception)
            {
                Logger.Error(
                    "Failed to fetch user info for '{0}' users '{1}' because an argument was invalid. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
                // The revert re-checks each model, so users that became Subscribed while the fetch
                // ran keep that state.
                this.RevertSubscriptionStateToInitial(nonSubscribedUserIds);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error(
                    "Failed to fetch user info for '{0}' users '{1}' as the operation is invalid in the current state. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
                this.RevertSubscriptionStateToInitial(nonSubscribedUserIds);
            }
            catch (GetUserMetadataException exception)
            {
                Logger.Error(
                    "Failed to fetch user info for '{0}' users '{1}'. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
                this.RevertSubscriptionStateToInitial(nonSubscribedUserIds);
            }
            catch (OperationCanceledException exception)
            {
                // Logged as verbose rather than error, and states stay UserInfo as in the
                // not-supported case.
                Logger.Verbose(
                    "Handling cancellation of operation to get user info for '{0}' users '{1}' by taking no action. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
            }
            catch (TimeoutException exception)
            {
                // A timeout escaping the retry provider reverts the whole batch to Initial, like
                // the other caught failures except cancellation and not-supported.
                Logger.Error(
                    "Failed to fetch user info for '{0}' users '{1}' as the operation timed out. See the exception for details.",
                    exception,
                    nonSubscribedUserIds.Count,
                    string.Join(", ", nonSubscribedUserIds));
                this.RevertSubscriptionStateToInitial(nonSubscribedUserIds);
            }
        }

        /// <summary>
        /// Receives each progress batch from the retry provider and writes each value's metadata
        /// into the model of the user ID carried by that value; an invalid model state for one user
        /// is logged and the rest of the batch is still applied.
        /// </summary>
        private void OnUserMetadataProgress(QueryProgressNotification<string, IUserMetadataUpdate> queryProgressNotification)
        {
            Logger.Verbose("Handling user metadata query progress notification for '{0}' users by updating the model.", queryProgressNotification.Values.Count);
            foreach (var value in queryProgressNotification.Values.Values)
            {
                var userId = value.UserId;
                var metadata = value.Metadata;
                Logger.Verbose(
                    "Handling user metadata query progress notification for user '{0}' by updating model with metadata '{1}'.",
                    userId,
                    string.Join(", ", metadata));

                try
                {
                    this.userModelCollection.GetModel(userId).Update(metadata);
                }
                catch (InvalidModelStateException exception)
                {
                    Logger.Error(
                        "Failed to update user model for user '{0}' with metadata query progress notification as an invalid model state was encountered. See the exception for details.",
                        exception,
                        userId);
                }
            }
        }

        /// <summary>
        /// Adds a model only for IDs the collection does not report as existing; existing models
        /// and their subscription states are left untouched.
        /// </summary>
        private void EnsureUserModelsExist(IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(userIds, nameof(userIds));

            foreach (var userId in userIds)
            {
                if (this.userModelCollection.UserExists(userId))
                {
                    Logger.Verbose("Skipping adding user '{0}' to the model as it already exists with subscription state '{1}'.", userId, this.userModelCollection.GetModel(userId).SubscriptionState);
                }
                else
                {
                    Logger.Verbose("Adding user '{0}' to the model as it does not currently exist.", userId);
                    this.userModelCollection.AddUser(userId);
                }
            }
        }

        /// <summary>
        /// Puts users marked Subscribed for a subscription that failed back in the state each had
        /// before.
        /// </summary>
        private void RevertSubscriptionState(IDictionary<string, SubscriptionState> previousSubscriptionStates)
        {
            // Unlike RevertSubscriptionStateToInitial, this neither re-checks the current state
            // nor catches InvalidModelStateException, so one failing model stops the remaining
            // restores.
            foreach (var previousSubscriptionState in previousSubscriptionStates)
            {
                this.userModelCollection.GetModel(previousSubscriptionState.Key).UpdateSubscriptionState(previousSubscriptionState.Value);
            }
        }

        private void RevertSubscriptionStateToInitial(IEnumerable<string> userIds)
        {
            // Filtering through GetNonSubscribedUsers keeps users that became Subscribed meanwhile
            // from being downgraded, and skips IDs whose model state cannot be read.
            foreach (var userId in this.GetNonSubscribedUsers(userIds))
            {
                try
                {
                    // Back in Initial, the user passes the filter in GetUserInfo again; it is
                    // queued again only if it is no longer in the pending list.
                    this.userModelCollection.GetModel(userId).UpdateSubscriptionState(SubscriptionState.Initial);
                }
                catch (InvalidModelStateException exception)
                {
                    Logger.Error(
                        "Failed to mark user info fetch as failed for user model for user '{0}' as an invalid model state was encountered. See the exception for details.",
                        exception,
                        userId);
                }
            }
        }
    }
}
