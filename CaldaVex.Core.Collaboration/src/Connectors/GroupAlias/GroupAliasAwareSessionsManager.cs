namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Collaboration.Model.Groups;
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    ///     A <see cref="GroupAliasAwareSessionsManager" /> that abstracts away the multiplexing of operations on
    ///     <see cref="IGroupAliasAwareSession" />s by group ID.
    /// </summary>
    /// <remarks>
    ///     This class is thread-safe.
    /// </remarks>
    internal sealed class GroupAliasAwareSessionsManager : IGroupAliasAwareSessionsManager
    {
        /// <summary>
        /// Shared by all instances, so the transition table is built once in the static constructor
        /// and each manager only creates its own state machine from it.
        /// </summary>
        private static readonly StateMachineFactory<GroupAliasAwareSessionManagerState> StateMachineFactory;

        private readonly ConcurrentDictionary<string, IGroupAliasAwareSession> groupAliasAwareSessionsById;
        private readonly IGroupAliasAwareSessionFactory groupAliasAwareSessionFactory;
        private readonly StateMachine<GroupAliasAwareSessionManagerState> stateMachine;
        private readonly IUniqueIdProvider uniqueIdProvider;
        private readonly int aliasMaxLength;

        private string localUserId;

        static GroupAliasAwareSessionsManager()
        {
            StateMachineFactory = new StateMachineFactory<GroupAliasAwareSessionManagerState>(GroupAliasAwareSessionManagerState.Initial);

            // Initial may go straight to Disposed, so an instance that was never initialized can
            // still be disposed.
            StateMachineFactory.When(GroupAliasAwareSessionManagerState.Initial)
                               .CanTransition(GroupAliasAwareSessionManagerState.Initialized)
                               .CanTransition(GroupAliasAwareSessionManagerState.Disposed);

            // Initialized has no way back to Initial, which is what makes a second call to
            // Initialize fail instead of replacing the local user ID.
            StateMachineFactory.When(GroupAliasAwareSessionManagerState.Initialized)
                               .CanTransition(GroupAliasAwareSessionManagerState.Disposed);
        }

        public GroupAliasAwareSessionsManager(int aliasMaxLength, IGroupAliasAwareSessionFactory groupAliasAwareSessionFactory, IUniqueIdProvider uniqueIdProvider)
        {
            AssertionHelper.NotNull(groupAliasAwareSessionFactory, nameof(groupAliasAwareSessionFactory));
            AssertionHelper.NotNull(uniqueIdProvider, nameof(uniqueIdProvider));

            this.aliasMaxLength = aliasMaxLength;
            this.groupAliasAwareSessionFactory = groupAliasAwareSessionFactory;
            this.uniqueIdProvider = uniqueIdProvider;

            // Group IDs are compared ignoring case, so "GroupA" and "groupa" share one session and
            // adding the second one throws.
            groupAliasAwareSessionsById = new ConcurrentDictionary<string, IGroupAliasAwareSession>(StringComparer.OrdinalIgnoreCase);
            stateMachine = StateMachineFactory.CreateStateMachine();
            // Subscribed before any transition can happen, so the Initial to Initialized and
            // Disposed changes are always logged.
            stateMachine.StateChanged += OnStateChanged;
        }

        /// <summary>
        ///     Occurs when a group alias is changed.
        /// </summary>
        public event EventHandler<GroupAliasChangedEventArgs> GroupAliasChanged;

        /// <summary>
        ///     Occurs when a local user group alias is changed.
        /// </summary>
        public event EventHandler<LocalUserGroupAliasChangedEventArgs> LocalUserGroupAliasChanged;

        /// <summary>
        ///     Disposes of resources associated with this <see cref="GroupAliasAwareSessionsManager" />.
        /// </summary>
        public void Dispose()
        {
            // Only the first successful transition to Disposed reaches the cleanup below, so
            // further calls to Dispose return without doing anything.
            if (!stateMachine.Transition(GroupAliasAwareSessionManagerState.Disposed))
            {
                return;
            }

            ClearAndDisposeAllGroupAliasAwareSessions();
        }

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        /// <param name="userId">
        ///     The ID of the local user.
        /// </param>
        public void Initialize(string userId)
        {
            AssertionHelper.NotNull(userId, nameof(userId));

            AssertNotDisposed("Initialize");

            // The local user ID is assigned inside the transition callback rather than after it,
            // so it is set only when this call is the one that moves the state to Initialized.
            if (!stateMachine.Transition(GroupAliasAwareSessionManagerState.Initialized, () =>
                                                                                         {
                                                                                             localUserId = userId;
                                                                                         }))
            {
                throw new InvalidOperationException("Cannot initialize group alias aware session manager as this instance has already been initialized.");
            }
        }

        /// <summary>
        ///     Removes all <see cref="IGroupAliasAwareSession" />s known to this session manager, including by disposing of them.
        /// </summary>
        public void RemoveAllGroupAliasAwareSessions()
        {
            AssertNotDisposed(nameof(RemoveAllGroupAliasAwareSessions));
            AssertInitialized(nameof(RemoveAllGroupAliasAwareSessions));

            ClearAndDisposeAllGroupAliasAwareSessions();
        }

        /// <summary>
        ///     Gets the alias of the local user by group ID from the <see cref="IGroupAliasAwareSession" /> for the session
        ///     group, or <see langword="null" /> if none currently exists.
        /// </summary>
        /// <param name="groupId">
        ///     The group ID of the <see cref="IGroupAliasAwareSession" />.
        /// </param>
        /// <returns>
        ///     A <see cref="Task{TResult}" /> encapsulating the result of the operation.
        /// </returns>
        public Task<string> GetLocalUserGroupAliasAsync(string groupId)
        {
            AssertionHelper.NotNullOrEmpty(groupId, nameof(groupId));

            AssertNotDisposed(nameof(GetLocalUserGroupAliasAsync));
            AssertInitialized(nameof(GetLocalUserGroupAliasAsync));

            IGroupAliasAwareSession groupAliasAwareSession;
            // An unknown group is not an error here: the task completes with null rather than
            // throwing, unlike the setter and the flush method.
            if (!groupAliasAwareSessionsById.TryGetValue(groupId, out groupAliasAwareSession))
            {
                Logger.Verbose("Could not get local user alias for group '{0}', as no associated session was found.", groupId);

                return Task.FromResult((string)null);
            }

            Logger.Verbose("Getting local user alias for group '{0}'.", groupId);
            return groupAliasAwareSession.GetLocalUserAliasAsync();
        }

        /// <summary>
        ///     Creates a new <see cref="IGroupAliasAwareSession" /> by group ID and causes the returned session to begin operation.
        /// </summary>
        /// <param name="groupId">
        ///     The group ID from which to create the <see cref="IGroupAliasAwareSession" />.
        /// </param>
        /// <returns>
        ///     A new <see cref="IGroupAliasAwareSession" />.
        /// </returns>
        public IGroupAliasAwareSession AddGroupAliasAwareSession(string groupId)
        {
            // An empty group ID passes this check, unlike GetLocalUserGroupAliasAsync, which also
            // rejects empty IDs.
            AssertionHelper.NotNull(groupId, nameof(groupId));

            AssertNotDisposed(nameof(AddGroupAliasAwareSession));
            AssertInitialized(nameof(AddGroupAliasAwareSession));

            // Every session gets a fresh client ID, even when the same group is added again after
            // being removed.
            var clientId = uniqueIdProvider.GetNewUniqueId();
            var groupAliasAwareSession = groupAliasAwareSessionFactory.CreateGroupAliasAwareSession(groupId, localUserId, clientId);

            // Handlers are attached before the session is published in the dictionary, so no event
            // can be raised by a listed session that is not yet forwarded.
            RegisterEventHandlers(groupAliasAwareSession);
            if (!groupAliasAwareSessionsById.TryAdd(groupId, groupAliasAwareSession))
            {
                // The session was already created and subscribed, so losing the race for this
                // group ID still requires unsubscribing and disposing it before throwing.
                CleanUpGroupAliasAwareSession(groupAliasAwareSession);
                throw new InvalidOperationException("Cannot add group alias aware session for group '" + groupId + "' as a group alias aware session has already been added.");
            }

            // If this instance was disposed after adding the group alias aware session to the backing collection above we need to remove and clean it up otherwise it will continue to 
            // be processed, this is because there is no way to synchronize the disposal of this instance with the addition operation.
            if (stateMachine.State == GroupAliasAwareSessionManagerState.Disposed)
            {
                Logger.Verbose("Abandoning adding group alias aware session for group '{0}' as this instance has become disposed. The group alias aware session will be removed.", groupId);

                IGroupAliasAwareSession removedGroupAliasAwareSession;
                groupAliasAwareSessionsById.TryRemove(groupId, out removedGroupAliasAwareSession);
                CleanUpGroupAliasAwareSession(groupAliasAwareSession);

                // Once the state is Disposed this always throws ObjectDisposedException, so the
                // session is never returned to the caller.
                AssertNotDisposed("Cannot add group alias aware session as this instance has been disposed");
            }

            Logger.Info("Group alias aware session for group '{0}' has been added.", groupId);
            return groupAliasAwareSession;
        }

        /// <summary>
        ///     Removes an extant <see cref="IGroupAliasAwareSession" /> by ID and disposes of it.
        /// </summary>
        /// <param name="groupId">
        ///     The group ID of the session to remove.
        /// </param>
        public void RemoveGroupAliasAwareSession(string groupId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));

            AssertNotDisposed(nameof(RemoveGroupAliasAwareSession));
            AssertInitialized(nameof(RemoveGroupAliasAwareSession));

            IGroupAliasAwareSession groupAliasAwareSession;

            if (!groupAliasAwareSessionsById.TryRemove(groupId, out groupAliasAwareSession))
            {
                Logger.Verbose("Abandoning removing group alias aware session for group '{0}' as no group session exists.", groupId);
                return;
            }

            Logger.Verbose("Cleaning up removed group alias aware session '{0}' for group '{1}'.", groupAliasAwareSession, groupId);
            CleanUpGroupAliasAwareSession(groupAliasAwareSession);
            Logger.Info("Group alias aware session for group '{0}' has been removed.", groupId);
        }

        /// <summary>
        ///     Flushes an alias notification for a user in a group session by group and user ID.
        /// </summary>
        /// <param name="groupId">
        ///     The group ID associated with the session on which to flush the alias notification.
        /// </param>
        /// <param name="userId">
        ///     The user ID associated with the alias notification to be flushed.
        /// </param>
        public void FlushAliasNotification(string groupId, string userId)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(userId, nameof(userId));

            AssertNotDisposed(nameof(FlushAliasNotification));
            AssertInitialized(nameof(FlushAliasNotification));

            IGroupAliasAwareSession groupAliasAwareSession;
            if (!groupAliasAwareSessionsById.TryGetValue(groupId, out groupAliasAwareSession))
            {
                throw new InvalidOperationException("Cannot flush group alias for group '" + groupId + "' as a group alias aware session does not exist.");
            }

            Logger.Verbose("Flushing alias notification for user '{0}' in group alias aware session '{1}'.", userId, groupAliasAwareSession);
            groupAliasAwareSession.FlushAliasNotification(userId);
        }

        /// <summary>
        ///     Sets the local user group alias by <see cref="IGroupAliasAwareSession" />.
        /// </summary>
        /// <param name="groupId">
        ///     The group ID corresponding to the group session on which to set the alias.
        /// </param>
        /// <param name="alias">
        ///     The local user alias to be applied to the corresponding group session.
        /// </param>
        /// <returns>
        ///     A <see cref="Task{TResult}" /> encapsulating the result of the operation.
        /// </returns>
        public Task<ILocalUserGroupAliasId> SetAliasAsync(string groupId, string alias)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));

            AssertNotDisposed(nameof(SetAliasAsync));
            AssertInitialized(nameof(SetAliasAsync));

            IGroupAliasAwareSession groupAliasAwareSession;
            if (!groupAliasAwareSessionsById.TryGetValue(groupId, out groupAliasAwareSession))
            {
                throw new InvalidOperationException("Cannot set group alias for group '" + groupId + "' as a group alias aware session does not exist.");
            }

            // A null alias skips the length check and goes on to clear the alias. The length is
            // measured before trimming, so surrounding spaces count towards the limit.
            if (alias != null && alias.Length > aliasMaxLength)
            {
                throw new GroupAliasPublicationException(
                    string.Format(
                                  "Cannot set group alias for group '{0}' as the alias length '{1}' was larger than the maxium allowable length of '{2}'.",
                                  groupId,
                                  alias.Length,
                                  aliasMaxLength),
                    GroupAliasPublicationFailureReason.AliasTooLong);
            }

            Logger.Verbose("Setting group alias for group '{0}' to '{1}' in group alias aware session '{2}'.", groupId, alias ?? "<none>", groupAliasAwareSession);
            // Trimming comes after validation, so with a limit of 5, " abc " is rejected at length
            // 7 even though it would be sent as "abc".
            return groupAliasAwareSession.SetAliasAsync(alias?.Trim());
        }

        /// <summary>
        /// Works on a snapshot of the keys, so sessions added while this runs are left in place,
        /// and a key someone else already removed is skipped rather than disposed twice.
        /// </summary>
        private void ClearAndDisposeAllGroupAliasAwareSessions()
        {
            var ids = groupAliasAwareSessionsById.Keys.ToList();

            Logger.Verbose("Cleaning up all '{0}' group alias aware sessions.", ids.Count);

            foreach (var id in ids)
            {
                IGroupAliasAwareSession removedGroupAliasAwareSession;

                if (!groupAliasAwareSessionsById.TryRemove(id, out removedGroupAliasAwareSession))
                {
                    Logger.Verbose("Abandoning cleaning up group alias aware session for group '{0}' as the group alias aware session no longer exists.", id);
                    continue;
                }

                Logger.Verbose("Cleaning up group alias aware session '{0}' for group '{1}' as the group alias aware session no longer exists.", removedGroupAliasAwareSession, id);
                CleanUpGroupAliasAwareSession(removedGroupAliasAwareSession);
                Logger.Info("Group alias aware session for group '{0}' has been removed.", id);
            }
        }

        /// <summary>
        /// Every handler attached here must be detached in UnregisterEventHandlers before disposal,
        /// except the local user handler explained there.
        /// </summary>
        private void RegisterEventHandlers(IGroupAliasAwareSession groupAliasAwareSession)
        {
            AssertionHelper.NotNull(groupAliasAwareSession, nameof(groupAliasAwareSession));

            groupAliasAwareSession.GroupAliasChanged += OnGroupAliasChanged;
            groupAliasAwareSession.LocalUserGroupAliasChanged += OnLocalUserGroupAliasChanged;
        }

        private void UnregisterEventHandlers(IGroupAliasAwareSession groupAliasAwareSession)
        {
            AssertionHelper.NotNull(groupAliasAwareSession, nameof(groupAliasAwareSession));

            // We don't unregister OnLocalUserGroupAliasChanged because a disposed group alias aware session never notifies
            // that the local user alias has changed anyway, so we don't need to.
            groupAliasAwareSession.GroupAliasChanged -= OnGroupAliasChanged;
        }

        /// <summary>
        /// Handlers are detached before Dispose, so nothing the session raises while disposing is
        /// forwarded to this manager's subscribers.
        /// </summary>
        private void CleanUpGroupAliasAwareSession(IGroupAliasAwareSession groupAliasAwareSession)
        {
            AssertionHelper.NotNull(groupAliasAwareSession, nameof(groupAliasAwareSession));

            UnregisterEventHandlers(groupAliasAwareSession);
            groupAliasAwareSession.Dispose();
        }

        private void OnStateChanged(object sender, StateChangedEventArgs<GroupAliasAwareSessionManagerState> stateChangedEventArgs)
        {
            // Only the transition to Initialized has a local user ID worth logging, because it is
            // assigned inside that transition's callback.
            if (stateChangedEventArgs.NewState == GroupAliasAwareSessionManagerState.Initialized)
            {
                // We don't log the local user ID at other times because the fact that it is null indirectly tells us whether the state transition is from Initial -> Disposed, instead
                // of Initial -> Initialized -> Disposed.
                Logger.Info("Group alias aware session manager state has changed from '{0}' to '{1}'. The local user ID is '{2}'.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState, localUserId);
            }
            else
            {
                Logger.Info("Group alias aware session manager state has changed from '{0}' to '{1}'.", stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState);
            }
        }

        private void OnGroupAliasChanged(object sender, GroupAliasChangedEventArgs groupAliasChangedEventArgs)
        {
            Logger.Verbose("Handling group alias change for participant '{0}' in group '{1}' to '{2}' by propagating event.", groupAliasChangedEventArgs.ParticipantId, groupAliasChangedEventArgs.GroupId, groupAliasChangedEventArgs.Alias ?? "<none>");
            // Passes on the session's event arguments unchanged to this manager's subscribers.
            this.SafeRaise(ref GroupAliasChanged, groupAliasChangedEventArgs);
        }

        private void OnLocalUserGroupAliasChanged(object sender, LocalUserGroupAliasChangedEventArgs localUserGroupAliasChangedEventArgs)
        {
            Logger.Verbose("Handling group alias change for local user '{0}' in group '{1}' to '{2}' with ID '{3}' by propagating event.", localUserId, localUserGroupAliasChangedEventArgs.GroupId, localUserGroupAliasChangedEventArgs.Alias ?? "<none>", localUserGroupAliasChangedEventArgs.LocalUserGroupAliasId);
            this.SafeRaise(ref LocalUserGroupAliasChanged, localUserGroupAliasChangedEventArgs);
        }

        private void AssertNotDisposed(string operationName)
        {
            AssertionHelper.NotNull(operationName, nameof(operationName));

            // Only Disposed counts here; an instance that is still Initial passes this check and
            // fails AssertInitialized instead.
            if (stateMachine.State == GroupAliasAwareSessionManagerState.Disposed)
            {
                throw new ObjectDisposedException(GetType().Name, "Cannot perform operation '" + operationName + "' as this instance has been disposed.");
            }
        }

        private void AssertInitialized(string operationName)
        {
            AssertionHelper.NotNull(operationName, nameof(operationName));

            // Callers check for disposal first, so a disposed instance reports
            // ObjectDisposedException rather than this exception.
            if (stateMachine.State != GroupAliasAwareSessionManagerState.Initialized)
            {
                throw new InvalidOperationException("Cannot perform operation '" + operationName + "' as this instance has not been initialized.");
            }
        }
    }
}
