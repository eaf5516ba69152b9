namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using JetBrains.Annotations;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    /// Defines the <see cref="GroupAliasAwareSession"/> type. This type is thread-safe.
    /// </summary>
    internal sealed class GroupAliasAwareSession : IGroupAliasAwareSession
    {
        /// <summary>
        /// Stores an empty <see cref="IReadOnlyDictionary{TKey,TValue}"/> of remote participant aliases, by ID.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> EmptyRemoteParticipantAliasesById = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stores the state machine factory for this type.
        /// </summary>
        private static readonly StateMachineFactory<GroupAliasAwareSessionState> StateMachineFactory;

        /// <summary>
        /// Stores the async operation buffer.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;

        /// <summary>
        /// Stores the information changing state machine.
        /// </summary>
        private readonly StateMachine<GroupAliasAwareSessionState> stateMachine;

        /// <summary>
        /// Stores the instance ID of this session.
        /// </summary>
        private readonly string instanceId;

        /// <summary>
        /// Stores the local user ID.
        /// </summary>
        private readonly string localUserId;

        /// <summary>
        /// Stores the <see cref="IGroupAliasServices"/>.
        /// </summary>
        private readonly IGroupAliasServices groupAliasServices;

        /// <summary>
        /// Called to perform type clas-level initialization.
        /// </summary>
        static GroupAliasAwareSession()
        {
            // The factory starts every session in Idle; the only allowed moves are Idle to
            // Initialized, Idle to Disposed and Initialized to Disposed, so a session is
            // initialized at most once and never leaves Disposed.
            StateMachineFactory = new StateMachineFactory<GroupAliasAwareSessionState>(GroupAliasAwareSessionState.Idle);
            StateMachineFactory.When(GroupAliasAwareSessionState.Idle).CanTransition(GroupAliasAwareSessionState.Initialized).CanTransition(GroupAliasAwareSessionState.Disposed);

            // Initialized has no route back to Idle, which is why a second InitializeAsync call
            // fails its transition and throws instead of re-subscribing.
            StateMachineFactory.When(GroupAliasAwareSessionState.Initialized).CanTransition(GroupAliasAwareSessionState.Disposed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAliasAwareSession"/> class.
        /// </summary>
        /// <param name="groupId">
        /// The group ID.
        /// </param>
        /// <param name="localUserId">
        /// The local user ID.
        /// </param>
        /// <param name="instanceId">
        /// The unique client ID.
        /// </param>
        /// <param name="groupAliasServices">
        /// The <see cref="IGroupAliasServices"/> to use.
        /// </param>
        /// <param name="asyncOperationBuffer">
        /// The <see cref="ISimpleAsyncOperationBuffer"/> to use.
        /// </param>
        public GroupAliasAwareSession(string groupId, string localUserId, string instanceId, IGroupAliasServices groupAliasServices, ISimpleAsyncOperationBuffer asyncOperationBuffer)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(localUserId, nameof(localUserId));
            AssertionHelper.NotNull(instanceId, nameof(instanceId));
            AssertionHelper.NotNull(groupAliasServices, nameof(groupAliasServices));
            AssertionHelper.NotNull(asyncOperationBuffer, nameof(asyncOperationBuffer));

            this.GroupId = groupId;
            this.localUserId = localUserId;
            this.instanceId = instanceId;
            this.groupAliasServices = groupAliasServices;
            this.asyncOperationBuffer = asyncOperationBuffer;

            // Each session gets its own state machine from the shared factory, so transition rules
            // are common while state is per instance.
            this.stateMachine = StateMachineFactory.CreateStateMachine();
            this.stateMachine.StateChanged += this.OnStateChanged;
        }

        /// <summary>
        /// An event that is raised in response to a group alias change.
        /// </summary>
        public event EventHandler<GroupAliasChangedEventArgs> GroupAliasChanged;

        /// <summary>
        /// An event that is raised in response to a change to the local user group alias.
        /// </summary>
        public event EventHandler<LocalUserGroupAliasChangedEventArgs> LocalUserGroupAliasChanged;

        /// <summary>
        /// Gets the group ID.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        /// Called to dispose of this instance.
        /// </summary>
        public void Dispose()
        {
            // Transition returns false when the move is not allowed, which includes already being
            // Disposed, so repeated Dispose calls do nothing after the first.
            if (!this.stateMachine.Transition(GroupAliasAwareSessionState.Disposed))
            {
                return;
            }

            this.stateMachine.StateChanged -= this.OnStateChanged;
            // Pending queued notifications are canceled so no alias event is raised after
            // disposal; the awaiting handlers catch the resulting OperationCanceledException and
            // only log it.
            this.asyncOperationBuffer.CancelAll(true);
            // Unsubscribing after the state change means a notification arriving in between is
            // still seen, but any work it queues is canceled by the buffer or by the call above.
            this.groupAliasServices.GroupAliasUpdated -= this.OnGroupAliasUpdated;
        }

        /// <summary>
        /// Called to complete initialization of this instance.
        /// </summary>
        /// <param name="userIds">
        /// The <see cref="IEnumerable{T}"/> of user IDs for which to discover group aliases.
        /// </param>
        /// <returns>
        /// A task that yields a <see cref="GroupAliasesDiscoveryResult"/> that performs initialization of this instance.
        /// </returns>
        public async Task<GroupAliasesDiscoveryResult> InitializeAsync(IEnumerable<string> userIds)
        {
            AssertionHelper.NotNull(userIds, nameof(userIds));
            this.AssertNotDisposed("Cannot initialize group alias aware session as this instance has been disposed.");

            // The transition is the gate against double initialization and against initializing a
            // disposed session; only one caller can win it.
            if (!this.stateMachine.Transition(GroupAliasAwareSessionState.Initialized))
            {
                throw new InvalidOperationException($"Cannot initialize group alias aware session '{this.instanceId}' for group '{this.GroupId}' as this instance has already been initialized.");
            }

            // The subscription is made before the snapshot fetch so that updates arriving during
            // the fetch are not lost.
            this.groupAliasServices.GroupAliasUpdated += this.OnGroupAliasUpdated;
            // Dispose can run between the transition and the subscription; in that case Dispose
            // may already have unsubscribed, so the handler added here is removed again to avoid
            // leaking it onto the services.
            if (this.stateMachine.State != GroupAliasAwareSessionState.Initialized)
            {
                this.groupAliasServices.GroupAliasUpdated -= this.OnGroupAliasUpdated;
                throw new OperationCanceledException($"Failed to initialize group alias aware session '{this.instanceId}' for group '{this.GroupId}' as the operation was canceled.");
            }

            // Fetch group aliases for all groups and users.
            var groupAliasesByUserId = await this.groupAliasServices.GetGroupAliasesAsync(this.GroupId, userIds);
            // A null snapshot is not an error: the session stays Initialized and reports no remote
            // aliases and no local alias.
            if (groupAliasesByUserId == null)
            {
                // If there was no snapshot returned then return a default discovery result. This can happen if admission control prevented the fetch of local change notifications.
                Logger.Verbose("Handling completion of fetch of group aliases in group '{0}' in session '{1}' for '{2}' users with no snapshot by returning default group aliases discovery result.", this.GroupId, this.instanceId, userIds.Count(), this.instanceId);
                // The shared empty map uses case-insensitive keys, matching how user IDs are
                // compared elsewhere in this class.
                return new GroupAliasesDiscoveryResult(EmptyRemoteParticipantAliasesById, null, this.instanceId);
            }

            Logger.Verbose("Handling completion of fetch of group aliases in group '{0}' in session '{1}' for '{2}' users with '{3}' discovered aliases by marshalling discovery result given local user ID '{4}'.", this.GroupId, this.instanceId, userIds.Count(), groupAliasesByUserId.Count, this.localUserId);

            IReadOnlyDictionary<string, string> remoteParticipantAliasesById;
            string localUserAlias;
            // The lookup uses the snapshot's own key comparer, while the filter below uses an
            // ordinal case-insensitive comparison; both are applied to the same local user ID.
            if (groupAliasesByUserId.TryGetValue(this.localUserId, out localUserAlias))
            {
                // The alias for the local user has been discovered. The local user's alias is created by the local user (not by a remote user) so should not be exposed and should not be raised in a "group alias changed" event. The local user identity is resolved using separate means. Filter the local user group alias from the retrieved mapping and return it separately.
                Logger.Verbose("Marshalling group alias discovery result for group '{0}' in session '{1}' from '{2}' discovered group aliases with group alias for local user ID '{3}' as '{4}'. The local user alias will be removed from the retrieved alias mapping.", this.GroupId, this.instanceId, groupAliasesByUserId.Count, this.localUserId, localUserAlias);
                // ToDictionary builds a new map with the default case-sensitive comparer, so the
                // result differs from the snapshot in key comparison. If the snapshot held two
                // keys that differ only in case, both matching the local user, both are removed
                // here.
                remoteParticipantAliasesById = groupAliasesByUserId.Where(keyValuePair => !keyValuePair.Key.Equals(this.localUserId, StringComparison.OrdinalIgnoreCase)).ToDictionary(keyValuePair => keyValuePair.Key, keyValuePair => keyValuePair.Value);
            }
            else
            {
                // The alias for the local user was not found. Return the retrieved aliases and no local user alias.
                Logger.Verbose("Marshalling group alias discovery result for group '{0}' in session '{1}' from '{2}' discovered group aliases with no group alias for local user ID '{3}' as no alias was found in the retrieved snapshot. All retrieved aliases will be returned.", this.GroupId, this.instanceId, groupAliasesByUserId.Count, this.localUserId);
                // The snapshot is passed on as is, with no copy, when there is no local alias to
                // remove.
                remoteParticipantAliasesById = groupAliasesByUserId;
            }

            return new GroupAliasesDiscoveryResult(remoteParticipantAliasesById, localUserAlias, this.instanceId);
        }

        /// <summary>
        /// Called to flush the alias notification for the specified user.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If this instance is not initialized then a <see cref="InvalidOperationException"/> is thrown.
        /// </para>
        /// <para>
        /// If this instance is disposed then a <see cref="ObjectDisposedException"/> is thrown.
        /// </para>
        /// </remarks>
        /// <param name="userId">
        /// The user ID of the user for which to flush alias notifications.
        /// </param>
        public void FlushAliasNotification(string userId)
        {
            AssertionHelper.NotNull(userId, nameof(userId));
            this.AssertNotDisposed("Cannot flush alias notifications as this instance has been disposed.");
            this.AssertInitialized("Cannot flush alias notifications as this instance has not been initialized.");

            // Local user changes travel through LocalUserGroupAliasChanged, never
            // GroupAliasChanged, so a flush for the local user is rejected rather than queued.
            if (userId.Equals(this.localUserId, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException($"Cannot flush group alias notification for the local user '{userId}'.", nameof(userId));
            }

            // This is fire-and-forget: the method returns before the fetch runs, and the result
            // arrives later as a GroupAliasChanged event in queue order.
            this.DoFlushRemoteUserAliasNotification(userId);
        }

        /// <summary>
        /// Called to set the alias for the local user in the current group.
        /// </summary>
        /// <param name="alias">
        /// An optional alias to publish. If not specified then the existing alias is removed.
        /// </param>
        /// <returns>
        /// A task that yields an <see cref="ILocalUserGroupAliasId"/> that identifies the change to the local user alias.
        /// </returns>
        public async Task<ILocalUserGroupAliasId> SetAliasAsync(string alias)
        {
            this.AssertNotDisposed("Cannot flush alias notifications as this instance has been disposed.");
            this.AssertInitialized("Cannot flush alias notifications as this instance has not been initialized.");

            try
            {
                Logger.Verbose("Setting group alias in group '{0}' on underlying group alias services for local user '{1}' to '{2}' with instance ID '{3}'.", this.GroupId, this.localUserId, alias ?? "<none>", this.instanceId);
                // The value returned by the services is wrapped as the change ID; notifications
                // echoing this instance ID are later dropped in OnGroupAliasUpdated, so the caller
                // must rely on this return value, not on an event.
                return new LocalUserGroupAliasId(await this.groupAliasServices.SetGroupAliasAsync(this.GroupId, this.localUserId, alias, this.instanceId));
            }
            catch (GroupAliasUpdateException exception)
            {
                switch (exception.FailureReason)
                {
                    case GroupAliasUpdateFailureReason.AliasAlreadyInUse:
                        throw new GroupAliasPublicationException($"Failed to publish alias for group '{this.GroupId}' as the alias is in use by another user. See the inner exception for details.", exception, GroupAliasPublicationFailureReason.AliasAlreadyInUse);
                    // An alias already set by this user maps to the same public reason as one held
                    // by another user; only the message tells them apart.
                    case GroupAliasUpdateFailureReason.AliasAlreadySet:
                        throw new GroupAliasPublicationException($"Failed to publish alias for group '{this.GroupId}' as the alias is already in use by this user. See the inner exception for details.", exception, GroupAliasPublicationFailureReason.AliasAlreadyInUse);
                    case GroupAliasUpdateFailureReason.Infrastructure:
                        throw new GroupAliasPublicationException($"Failed to publish alias for group '{this.GroupId}'. See the inner exception for details.", exception, GroupAliasPublicationFailureReason.Infrastructure);
                    // Any unlisted failure reason is reported as Infrastructure so callers see
                    // only the public failure reasons.
                    default:
                        throw new GroupAliasPublicationException($"Failed to publish alias for group '{this.GroupId}'. See the inner exception for details.", exception, GroupAliasPublicationFailureReason.Infrastructure);
                }
            }
        }

        /// <summary>
        /// Gets the alias for the local user.
        /// </summary>
        /// <returns>
        /// A task that yields a <see cref="string"/> containing the alias for the local user if set; otherwise <c>null</c>.
        /// </returns>
        /// <remarks>
        /// This method performs a fetch to discover the current alias. As group aliases may have been updated since a user joined a conference this method must be used to retrieve the current value rather than reading any snapshot stored earlier.
        /// </remarks>
        public async Task<string> GetLocalUserAliasAsync()
        {
            this.AssertNotDisposed("Cannot get local user alias as this instance has been disposed.");
            this.AssertInitialized("Cannot get local user alias as this instance has not been initialized.");

            Logger.Verbose("Getting group alias in group '{0}' on underlying group alias services for local user '{1}'.", this.GroupId, this.localUserId);
            var aliasesByUserId = await this.groupAliasServices.GetGroupAliasesAsync(this.GroupId, this.localUserId.ToEnumerable());

            string localUserAlias;
            // Both a null snapshot and a missing entry give null, so callers cannot tell "no
            // alias" from "fetch refused".
            return aliasesByUserId != null && aliasesByUserId.TryGetValue(this.localUserId, out localUserAlias) ? localUserAlias : null;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return $"[Group Alias Aware Session: Group ID='{this.GroupId}', Local User ID='{this.localUserId}', Instance ID='{this.instanceId}', State='{this.stateMachine.State}', Group Alias Services='{this.groupAliasServices}']";
        }

        /// <summary>
        /// Called to flush the alias notification for the specified user.
        /// </summary>
        /// <param name="userId">
        /// The user ID of the user for which to flush alias notifications.
        /// </param>
        private async void DoFlushRemoteUserAliasNotification([NotNull] string userId)
        {
            AssertionHelper.NotNull(userId, nameof(userId));
            try
            {
                // Queue the operation.
                await this.asyncOperationBuffer.EnqueueAsync(AsyncOperationFactory.FromFunction(() =>
                {
                    async Task OperationAsync()
                    {
                        Logger.Verbose("Processing queued flush of group alias in group '{0}' in session '{1}' for remote user '{2}' by fetching current alias.", this.GroupId, this.instanceId, userId);
                        // The alias is fetched when the queued operation runs, not when the flush
                        // was asked for, so the event carries the value current at that time.
                        var groupAliasesByUserId = await this.groupAliasServices.GetGroupAliasesAsync(this.GroupId, userId.ToEnumerable());

                        // There is no alias snapshot if there was an admission failure. In this case give up and return.
                        if (groupAliasesByUserId == null)
                        {
                            Logger.Verbose("Abandoning flush of group aliases in group '{0}' in session '{1}' for remote user '{2}' as no aliases snapshot was retrieved.", this.GroupId, this.instanceId, userId);
                            return;
                        }

                        // There is an alias snapshot. Extract the alias for the particular user.
                        string userAlias;
                        // A missing entry ends the flush with no event, so a flush does not always
                        // produce a notification.
                        if (!groupAliasesByUserId.TryGetValue(userId, out userAlias))
                        {
                            // Somehow no alias exists. This should not be possible as the local user must have published an alias in order to skip notifications meaning an alias must exist.
                            Logger.Verbose("Abandoning flush of group aliases in group '{0}' in session '{1}' for remote user '{2}' no alias was found in the retrieved aliases snapshot '{3}'.", this.GroupId, this.instanceId, userId, groupAliasesByUserId);
                            return;
                        }

                        Logger.Verbose("Handling retrieval of group aliases snapshot '{0}' for group '{1}' in session '{2}' by flushing alias for user '{3}' as '{4}'.", groupAliasesByUserId, this.GroupId, this.instanceId, userId, userAlias ?? "<none>");
                        // The event is raised inside the queued operation, so it is ordered with
                        // the update notifications queued by OnGroupAliasUpdated.
                        EventUtilities.SafeRaise(this, ref this.GroupAliasChanged, new GroupAliasChangedEventArgs(this.GroupId, userId, userAlias, this.instanceId));
                    }

                    return TaskHelper.ExecuteAsNonVoidOperationAsync(OperationAsync);
                }));
            }
            catch (OperationCanceledException exception)
            {
                Logger.Verbose("Ignoring failure to flush group alias update in group '{0}' in session '{1}' for user '{2}' as the operation was canceled. See the exception for details.", exception, this.GroupId, this.instanceId, userId);
            }
        }
        
        /// <summary>
        /// Asserts that this instance has not been disposed.
        /// </summary>
        /// <param name="message">
        /// The message to use in the exception if disposed.
        /// </param>
        /// <exception cref="ObjectDisposedException">
        /// Thrown if this instance is disposed in which case the message is the specified <paramref name="message"/>.
        /// </exception>
        private void AssertNotDisposed([NotNull] string message)
        {
            AssertionHelper.NotNull(message, nameof(message));
            // This check is separate from the transition, so a Dispose running right after it is
            // not excluded; later steps must tolerate a concurrent dispose.
            if (this.stateMachine.State == GroupAliasAwareSessionState.Disposed)
            {
                throw new ObjectDisposedException("GroupAliasAwareSession", message);
            }
        }

        /// <summary>
        /// Asserts that this instance has been initialized.
        /// </summary>
        /// <param name="message">
        /// The message to use in the exception if not initialized.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// Thrown if this instance is not initialized in which case the message is the specified <paramref name="message"/>.
        /// </exception>
        private void AssertInitialized([NotNull] string message)
        {
            AssertionHelper.NotNull(message, nameof(message));
            // Disposed also fails this check, but callers run AssertNotDisposed first so a
            // disposed session reports ObjectDisposedException instead.
            if (this.stateMachine.State != GroupAliasAwareSessionState.Initialized)
            {
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// Called in response to an alias change.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="groupAliasUpdatedEventArgs">
        /// The <see cref="GroupAliasUpdatedEventArgs"/> that describes the event.
        /// </param>
        private async void OnGroupAliasUpdated(object sender, GroupAliasUpdatedEventArgs groupAliasUpdatedEventArgs)
        {
            // One services instance can serve many groups; updates are filtered to this session's
            // group with ordinal case-insensitive comparison.
            if (!this.GroupId.Equals(groupAliasUpdatedEventArgs.GroupId, StringComparison.OrdinalIgnoreCase))
            {
                // Not for this group.
                return;
            }

            var userId = groupAliasUpdatedEventArgs.UserId;
            var alias = groupAliasUpdatedEventArgs.Alias;
            var version = groupAliasUpdatedEventArgs.Version;
            var clientId = groupAliasUpdatedEventArgs.ClientId;
            // The client ID comparison is ordinal and case-sensitive, unlike the user and group
            // comparisons; it drops echoes of changes this session made itself.
            if (this.instanceId.Equals(clientId))
            {
                Logger.Verbose("Ignoring notification of group alias update in group '{0}' for user '{1}' to '{2}' with version '{3}' as the change was initiated by the local session instance '{4}'.", this.GroupId, userId, alias ?? "<none>", version, this.instanceId);
                return;
            }

            // Local user changes from other clients are raised at once, not queued, so they are
            // not ordered with remote user notifications.
            if (this.localUserId.Equals(userId, StringComparison.OrdinalIgnoreCase))
            {
                // The update is for the local user. This may happen if the local user joined on another client or joined for another client. Raise the event so that it may be propagated.
                var localUserGroupAliasId = new LocalUserGroupAliasId(version);
                Logger.Verbose("Performing propagation of notification of group alias change in group '{0}' in session '{1}' for local user '{2}' to '{3}' by notifying of local user group alias change with ID '{4}'.", this.GroupId, this.instanceId, userId, alias ?? "<none>", localUserGroupAliasId);
                EventUtilities.SafeRaise(this, ref this.LocalUserGroupAliasChanged, new LocalUserGroupAliasChangedEventArgs(this.GroupId, localUserGroupAliasId, alias, this.instanceId));
                return;
            }

            Logger.Verbose("Handling notification of group alias update in group '{0}' for user '{1}' to '{2}' with version '{3}' by queuing notification of change as the change was initiated by a different client '{4}' from the local instance '{5}'.", this.GroupId, userId, alias ?? "<none>", version, clientId, this.instanceId);

            // Values are copied from the event args first so the queued operation uses the values
            // of this notification even if it runs later.
            Task OperationForQueuedOperationAsync()
            {
                Logger.Verbose("Beginning processing queued propagation of group alias change in group '{0}' in session '{1}' for remote user '{2}' to '{3}' by notifying of group alias change.", this.GroupId, this.instanceId, userId, alias ?? "<none>");
                EventUtilities.SafeRaise(this, ref this.GroupAliasChanged, new GroupAliasChangedEventArgs(this.GroupId, userId, alias, this.instanceId));
                return Task.CompletedTask;
            }

            try
            {
                // Raise the notification on the async operation buffer.
                await this.asyncOperationBuffer.EnqueueAsync(AsyncOperationFactory.FromFunction(() => TaskHelper.ExecuteAsNonVoidOperationAsync(OperationForQueuedOperationAsync)));
            }
            catch (OperationCanceledException exception)
            {
                Logger.Verbose("Ignoring failure to issue notification of group alias update in group '{0}' for user '{1}' to '{2}' to version '{3}' by raising notification as the operation was canceled. See the exception for details.", exception, this.GroupId, userId, alias ?? "<none>", version);
            }
        }

        /// <summary>
        /// Called in response to a change to the state of this instance.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="stateChangedEventArgs">
        /// The <see cref="StateChangedEventArgs{GroupAliasAwareSessionState}"/> that describes the event.
        /// </param>
        private void OnStateChanged(object sender, StateChangedEventArgs<GroupAliasAwareSessionState> stateChangedEventArgs)
        {
            Logger.Info("Group alias aware session state for group '{0}' in session '{1}' has changed from '{2}' to '{3}'.", this.GroupId, this.instanceId, stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState);
        }
    }
}
