using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias
{
    /// <summary>
    /// Provides a non-thread-safe model of the group alias state belonging to a signed in local user across
    /// a group.
    /// </summary>
    internal sealed class GroupAliasModel : IGroupAliasModel
    {
        /// <summary>
        /// The state machine factory singleton instance for all active model states for a group in group alias
        /// model instances.
        /// </summary>
        private static readonly StateMachineFactory<GroupAliasModelState> StateMachineFactory =
            new StateMachineFactory<GroupAliasModelState>(GroupAliasModelState.Initial);
        
        /// <summary>
        /// A reference to the connector used to publish local user alias state in the group.
        /// </summary>
        private readonly IConnector connector;
        
        /// <summary>
        /// A reference to the model used to maintain participant alias state in the group.
        /// </summary>
        private readonly IGroupParticipantsModel groupParticipantsModel;
        
        /// <summary>
        /// A reference to the model that provide state about the signed in local user and the applicable
        /// session.
        /// </summary>
        private readonly ISessionStateModel sessionStateModel;
        
        /// <summary>
        /// A reference to the queue that will receive actions to initialize or change the local user group
        /// alias.
        /// </summary>
        private readonly IActionQueue aliasChangeActionQueue;
        
        /// <summary>
        /// The length of the longest alias permitted by the connector or service being modeled.
        /// </summary>
        private readonly int aliasMaxLength;
        
        /// <summary>
        /// The state machine tracking the state of the group alias for a group.
        /// </summary>
        private readonly StateMachine<GroupAliasModelState> stateMachine;
        
        /// <summary>
        /// The session ID used to further guarantee that group alias notifications from the connector are for
        /// this session. The value is initially set to <see langword="null" /> until the sit-in session is
        /// established, at which point it is set to the identifier of the sit-in session. Group alias
        /// notification events with a session ID that differs are not honored to ensure that group alias state
        /// published for a previous sit-in session is dropped.
        /// </summary>
        private string sessionId;
        
        /// <summary>
        /// The local user group alias ID of the last group alias change for the group. The value is
        /// <see langword="null" /> before the first change has been requested locally or published remotely.
        /// </summary>
        private ILocalUserGroupAliasId lastUpdatedLocalUserGroupAliasId;

        /// <summary>
        /// Initializes static members of the <see cref="GroupAliasModel"/> class.
        /// </summary>
        static GroupAliasModel()
        {
            // Configure the valid state transitions that are permitted for the life time of the model.
            StateMachineFactory.When(GroupAliasModelState.Initial)
                .CanTransition(GroupAliasModelState.Disabled)
                .CanTransition(GroupAliasModelState.Initializing)
                .CanTransition(GroupAliasModelState.Disposed);
            
            // Disabled is terminal apart from disposal, so a disabled model never publishes again.
            StateMachineFactory.When(GroupAliasModelState.Disabled)
                .CanTransition(GroupAliasModelState.Disposed);

            // Initializing can go straight to Published or NotPublished from discovery, or to
            // Disabled when discovery fails.
            StateMachineFactory.When(GroupAliasModelState.Initializing)
                .CanTransition(GroupAliasModelState.Disabled)
                .CanTransition(GroupAliasModelState.NotPublished)
                .CanTransition(GroupAliasModelState.Published)
                .CanTransition(GroupAliasModelState.Disposed);
            
            StateMachineFactory.When(GroupAliasModelState.NotPublished)
                .CanTransition(GroupAliasModelState.Publishing)
                .CanTransition(GroupAliasModelState.Published)
                .CanTransition(GroupAliasModelState.Disposed);
            
            StateMachineFactory.When(GroupAliasModelState.Publishing)
                .CanTransition(GroupAliasModelState.NotPublished)
                .CanTransition(GroupAliasModelState.Published)
                .CanTransition(GroupAliasModelState.Disposed);
            
            // Published may go directly to NotPublished without Unpublishing. This is how a remote
            // clear is applied.
            StateMachineFactory.When(GroupAliasModelState.Published)
                .CanTransition(GroupAliasModelState.NotPublished)
                .CanTransition(GroupAliasModelState.Unpublishing)
                .CanTransition(GroupAliasModelState.Publishing)
                .CanTransition(GroupAliasModelState.Disposed);
            
            StateMachineFactory.When(GroupAliasModelState.Unpublishing)
                .CanTransition(GroupAliasModelState.NotPublished)
                .CanTransition(GroupAliasModelState.Published)
                .CanTransition(GroupAliasModelState.Disposed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAliasModel"/> class.
        /// </summary>
        /// <param name="connector">
        /// A reference to the connector used to publish local user alias state in the group.
        /// </param>
        /// <param name="sessionStateModel">
        /// A reference to the model that provide state about the signed in local user and the applicable
        /// session.
        /// </param>
        /// <param name="groupParticipantsModel">
        /// A reference to the model used to maintain participant alias state in the group.
        /// </param>
        /// <param name="aliasChangeActionQueue">
        /// A reference to the queue that will receive actions to initialize or change the local user group
        /// alias.
        /// </param>
        /// <param name="aliasMaxLength">
        /// The length of the longest alias permitted by the connector or service being modeled.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="connector"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="groupParticipantsModel"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="sessionStateModel"/> is <see langword="null" />.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="aliasChangeActionQueue"/> is <see langword="null" />.
        /// </exception>
        public GroupAliasModel(IConnector connector, ISessionStateModel sessionStateModel,
            IGroupParticipantsModel groupParticipantsModel, IActionQueue aliasChangeActionQueue,
            int aliasMaxLength)
        {
            // These assertions run before any field is set or handler attached, so a failed check
            // leaves no subscription on the connector.
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(groupParticipantsModel, nameof(groupParticipantsModel));
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(aliasChangeActionQueue, nameof(aliasChangeActionQueue));

            this.connector = connector;
            this.sessionStateModel = sessionStateModel;
            this.groupParticipantsModel = groupParticipantsModel;
            this.aliasChangeActionQueue = aliasChangeActionQueue;
            this.aliasMaxLength = aliasMaxLength;
            
            // Each instance gets its own machine. The transitions are configured once, statically,
            // on the shared factory.
            stateMachine = StateMachineFactory.CreateStateMachine();
            stateMachine.StateChanged += OnStateChanged;
            
            // The subscription starts before initialization, but notifications are queued and only
            // processed once the queue is started after discovery.
            this.connector.LocalUserGroupAliasChanged += OnLocalUserGroupAliasChanged;
        }

        /// <summary>
        /// Occurs when the local user's alias in the group has changed as a result of a call to
        /// <see cref="SetAlias" /> or locally from a response from the collaboration service.
        /// </summary>
        public event EventHandler<EventArgs> AliasChanged;
        
        /// <summary>
        /// Occurs when the state of the model has changed.
        /// </summary>
        public event EventHandler<GroupAliasStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Gets the identifier of the group to which this model applies.
        /// </summary>
        public string GroupId => groupParticipantsModel.GroupId;

        /// <summary>
        /// Gets the local user alias derived from the alias model state.
        /// </summary>
        public string LocalUserAlias { get; private set; }

        /// <summary>
        /// Gets the state of the group alias model.
        /// </summary>
        public GroupAliasModelState State => stateMachine.State;

        /// <summary>
        /// Gets the reason why the last state change occurred.
        /// </summary>
        public GroupAliasStateChangeReason? LastStateChangeReason { get; private set; }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // If this instance has already been previously disposed, exit without performing any work.
            if (!TransitionState(GroupAliasModelState.Disposed))
                return;
            
            // Remove event handlers so that the group participants model can be garbage collected even if
            // the connector is left instantiated.
            stateMachine.StateChanged -= OnStateChanged;
            // The action queue is not stopped here. Queued actions that run after disposal still
            // reach SetAlias, and their transitions to any state other than Disposed fail.
            connector.LocalUserGroupAliasChanged -= OnLocalUserGroupAliasChanged;
        }

        /// <summary>
        /// Initializes model state asynchronously.
        /// </summary>
        /// <param name="groupAliasesDiscoveryResultTask">
        /// The task representing the result of group aliases discovery for the group, that when completed
        /// provides the local user's group alias and remote participant group aliases applicable to the group
        /// at the time of discovery which will be used to initialize the local user group alias and group
        /// alias for each participant in the group.
        /// </param>
        public void Initialize(Task<GroupAliasesDiscoveryResult> groupAliasesDiscoveryResultTask)
        {
            // The disposal check comes first, so a disposed instance throws
            // ObjectDisposedException rather than InvalidModelStateException.
            AssertNotDisposed("Cannot initialize group aliases as this instance has been disposed.");

            // When the initialization completion task has completed successfully, initialize the participants
            // model with the discovered aliases and the session ID (so that further initialization calls are
            // validated for session relatedness). When the task completes unsuccessfully, initialize the
            // participants model with no participants as there is insufficient data to determine the group
            // participants that are currently active.
            if (!TransitionState(GroupAliasModelState.Initializing))
            {
                // Initializing is only reachable from Initial, so a second call, or a call after
                // InitializeAsDisabled, ends here.
                throw new InvalidModelStateException(
                    $"Cannot initialize group aliases for group '{groupParticipantsModel.GroupId}' as this " +
                    $"instance has already been initialized. The current state is '{stateMachine.State}'.");
            }
            
            // The method returns without waiting for discovery. Callers observe completion through
            // StateChanged.
            AwaitGroupAliasDiscovery(groupAliasesDiscoveryResultTask);
        }

        /// <summary>
        /// Initializes model state by declaring that the group alias is disabled, which every model operation
        /// becoming a no-op.
        /// </summary>
        public void InitializeAsDisabled()
        {
            AssertNotDisposed("Cannot declare group aliases disabled as this instance has been disposed.");

            // Move to the disabled state before completing the initialization with no participants.
            if (!TransitionState(GroupAliasModelState.Disabled))
            {
                // Disabled is only reachable from Initial or Initializing, so this also throws
                // after Initialize has been called and discovery is still pending.
                throw new InvalidModelStateException(
                    $"Cannot declare group aliases for group '{groupParticipantsModel.GroupId}' as disabled " +
                    $"as this instance has already been initialized.");
            }

            // Complete the initialization by initializing the participants model with no known active
            // participants.
            groupParticipantsModel.InitializeWithNoPublishedAliases();
        }

        /// <summary>
        /// Sets the alias of the local user in the group.
        /// </summary>
        /// <param name="alias">
        /// The new alias of the local user in the group.
        /// </param>
        public void SetAlias(string alias)
        {
            // Null is rejected here because clearing the alias goes through ClearAlias instead.
            AssertionHelper.NotNull(alias, nameof(alias));
            AssertNotDisposed("Cannot set alias as this instance has been disposed.");
            // Only Published and NotPublished accept local changes. While Publishing or
            // Unpublishing, a second change throws instead of queuing.
            AssertAliasChangeable();
            
            // If the alias is the same as the current alias, abandon the change as no change is required.
            string untrimmedAlias = alias;
            string trimmedAlias = untrimmedAlias.Trim();
            // The comparison is ordinal on the trimmed value. While LocalUserAlias is null this
            // never matches, so an empty or whitespace input then proceeds as the alias "".
            if (trimmedAlias.Equals(LocalUserAlias, StringComparison.Ordinal))
            {
                Logger.Verbose("Abandoning setting alias for group '{0}' as the alias is already '{1}'.",
                    GroupId, trimmedAlias);
                return;
            }
            
            // Validate that the untrimmed alias satisfies the connector constraints (even if the trimming would
            // reduce it). Silently abandon the set if these are not satisfied as the input should have been
            // validated by the caller and this model is limited in scope (to the model as opposed to UI).
            if (untrimmedAlias.Length > aliasMaxLength)
            {
                Logger.Error("Abandoning setting alias for group '{0}' as the alias '{1}' of length '{2}' " +
                             "is greater than the maximum supported length on the connector of '{3}'.",
                    GroupId, untrimmedAlias, untrimmedAlias.Length, aliasMaxLength);
                return;
            }

            string oldAlias = LocalUserAlias;
            
            // Transition the state to publishing and update the local user alias. If the request fails, the
            // previous alias will be restored when the failure is processed.
            if (!TransitionState(GroupAliasModelState.Publishing, transitionAction: () =>
            {
                // Both the new alias and the Publishing state are visible to StateChanged
                // subscribers in the same notification.
                LocalUserAlias = trimmedAlias;
            }, aliasWillChange: true))
            {
                Logger.Verbose("Abandoning setting alias for group '{0}' as the current state is '{1}'.",
                    GroupId, stateMachine.State);
                return;
            }
            
            // Take the publishing action.
            Logger.Verbose("Performing publication of alias for group '{0}' as '{1}'. The previous alias " +
                           "was '{2}'.",
                GroupId, trimmedAlias, oldAlias ?? "<none>");
            // DoPublishAlias is async void, so this method returns before the publication
            // completes. The result is applied later through SetAlias or
            // HandleAliasPublicationFailure.
            DoPublishAlias(trimmedAlias, oldAlias);
        }

        /// <summary>
        /// Clears the alias of the local user in the group.
        /// </summary>
        public void ClearAlias()
        {
            AssertNotDisposed("Cannot clear alias as this instance has been disposed.");
            AssertAliasChangeable();
            
            // If the alias is already null, abandon the change as no change is required.
            if (LocalUserAlias == null)
            {
                Logger.Verbose("Abandoning clearing alias for group '{0}' as there is no current alias.",
                    GroupId);
                return;
            }
            
            string oldAlias = LocalUserAlias;
            
            // Transition the state to unpublishing and clear the local user alias. If the request fails, the
            // previous alias will be restored when the failure is processed.
            if (!TransitionState(GroupAliasModelState.Unpublishing, transitionAction: () => LocalUserAlias = null,
                aliasWillChange: true))
            {
                Logger.Verbose("Abandoning clearing alias for group '{0}' as the current state is '{1}'.",
                    GroupId, stateMachine.State);
                return;
            }
            
            // Take the publishing action.
            Logger.Verbose("Performing publication of alias for group '{0}' as '<none>'. The previous alias " +
                           "was '{1}'.",
                GroupId, oldAlias);
            // Publishing null asks the connector to clear the alias. Success then lands in
            // NotPublished through GetAssociatedState.
            DoPublishAlias(null, oldAlias);
        }
        
        /// <summary>
        /// Gets an associated state to declare the provided alias for.
        /// </summary>
        /// <param name="alias">
        /// The alias to derive the associated state from.
        /// </param>
        /// <returns>
        /// The <see cref="GroupAliasModelState.Published" /> state when <paramref name="alias" /> is not
        /// <see langword="null" />; otherwise, the <see cref="GroupAliasModelState.NotPublished" /> state.
        /// </returns>
        private static GroupAliasModelState GetAssociatedState(string alias)
        {
            // Published and NotPublished here mean only whether an alias value exists. An empty
            // string still counts as Published.
            return alias == null
                ? GroupAliasModelState.NotPublished
                : GroupAliasModelState.Published;
        }

        /// <summary>
        /// Determines whether the provided group alias ID is the latest group alias ID, which is the case when
        /// no last group alias ID has been established or the provided value is not less than the last group
        /// alias ID.
        /// </summary>
        /// <param name="newLocalUserGroupAliasId">
        /// The group alias ID to check to see if it represents the latest group alias.
        /// </param>
        /// <param name="lastLocalUserGroupAliasId">
        /// The last group alias ID used to validate the new group alias ID against. The reference is
        /// <see langword="null" /> before the first alias identifier has been registered.
        /// </param>
        /// <returns>
        /// <see langword="true" /> when the specified alias ID represents the latest state; otherwise,
        /// <see langword="false" />.
        /// </returns>
        private static bool IsLatestGroupAliasId(ILocalUserGroupAliasId newLocalUserGroupAliasId,
            ILocalUserGroupAliasId lastLocalUserGroupAliasId)
        {
            // A null last ID accepts anything, and a null new ID is not later than a last one.
            // Otherwise the ordering comes entirely from the IDs' CompareTo.
            return lastLocalUserGroupAliasId == null ||
                   (newLocalUserGroupAliasId != null && newLocalUserGroupAliasId.CompareTo(lastLocalUserGroupAliasId) >= 0);
        }

        /// <summary>
        /// Handles changes to the alias of the local user in the group made locally and remotely by queuing an
        /// action to update the alias in the group alias model.
        /// </summary>
        private void OnLocalUserGroupAliasChanged(object sender,
            LocalUserGroupAliasChangedEventArgs localUserGroupAliasChangedEventArgs)
        {
            // If the group is not relevant to this instance, exit without performing any work.
            if (!GroupId.Equals(localUserGroupAliasChangedEventArgs.GroupId, StringComparison.OrdinalIgnoreCase))
                return;
            
            // Note the details of the change prior to running the action.
            ILocalUserGroupAliasId localUserGroupAliasId = localUserGroupAliasChangedEventArgs.LocalUserGroupAliasId;
            string alias = localUserGroupAliasChangedEventArgs.Alias;

            // If the model has been disabled, the change should be discarded.
            if (stateMachine.State == GroupAliasModelState.Disabled)
            {
                Logger.Verbose("Beginning handling notification of local user group alias change for group " +
                               "'{0}' to '{1}' with local user group alias ID '{2}' as the group alias model " +
                               "is disabled.",
                    GroupId, alias ?? "<none>", localUserGroupAliasId);
                return;
            }
            
            Logger.Verbose("Beginning handling notification of local user group alias change for group '{0}' " +
                           "by enqueing operation to update alias to '{1}' with local user group alias ID " +
                           "'{2}'.",
                GroupId, alias ?? "<none>", localUserGroupAliasId);
            // Every notification is routed through the queue rather than applied directly. The
            // queue is only started in OnStateChanged once initialization leaves Initializing for
            // a state other than Disabled or Disposed, so changes that arrive during discovery
            // wait until the discovered alias and session ID are in place.
            aliasChangeActionQueue.Enqueue<object>(_ =>
            {
                // Discard changes that were not from this session (checked during the enqueued operation in
                // the event a sit-in session has begun).
                if (!localUserGroupAliasChangedEventArgs.SessionId.Equals(sessionId, StringComparison.Ordinal))
                {
                    Logger.Verbose("Abandoning processing queued handling notification of local user group " +
                                   "alias change for group '{0}' to '{1}' with local user group alias ID '{2}' " +
                                   "as the update was issued by a different session '{3}' to the current " +
                                   "session '{4}'.",
                        GroupId, alias ?? "<none>", localUserGroupAliasId,
                        localUserGroupAliasChangedEventArgs.SessionId, sessionId);
                    return;
                }
                
                Logger.Verbose("Processing queued handling notification of local user group alias change for " +
                               "group '{0}' by updating alias to '{1}' with local user group alias ID '{2}' " +
                               "as the update was issued by the current session ID '{3}'. The current alias " +
                               "is '{4}' with ID '{5}'.",
                    GroupId, alias ?? "<none>", localUserGroupAliasId, sessionId, LocalUserAlias ?? "<none>",
                    lastUpdatedLocalUserGroupAliasId?.ToString() ?? "<none>");
                SetAlias(alias, localUserGroupAliasId);
            }, null);
        }

        /// <summary>
        /// Publishes an alias for the local user asynchronously.
        /// </summary>
        /// <param name="alias">
        /// The alias value to publish or <see langword="null" /> to clear the previously declared alias.
        /// </param>
        /// <param name="previousAlias">
        /// The alias that was previously published or <see langword="null" /> if there was no previous alias.
        /// </param>
        private async void DoPublishAlias(string alias, string previousAlias)
        {
            // Take note of the last group alias ID now as it may be replaced before the operation completes
            // (in the unlikely event that an alias change made remotely was published while the alias change
            // request was made locally).
            ILocalUserGroupAliasId previousLocalUserGroupAliasId = lastUpdatedLocalUserGroupAliasId;
            
            // Declare when the local user alias has been successfully published.
            ILocalUserGroupAliasId localUserGroupAliasId;
            try
            {
                // Both success and failure continue inside this async void method. Any exception
                // type not caught below escapes to the synchronization context instead of a
                // caller, and then no revert takes place.
                localUserGroupAliasId = await connector.SetGroupAliasAsync(GroupId, alias);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                Logger.Error("Failed to publish alias as '{0}' in group '{1}' as the underlying connector is " +
                             "not in a valid state. See the exception for details. The previous alias '{2}' " +
                             "with ID '{3}' will be restored.",
                    invalidOperationException, alias ?? "<none>", GroupId, previousAlias ?? "<none>",
                    lastUpdatedLocalUserGroupAliasId?.ToString() ?? "<none>");
                HandleAliasPublicationFailure(previousAlias, previousLocalUserGroupAliasId);
                return;
            }
            catch (NotSupportedException notSupportedException)
            {
                Logger.Error("Failed to publish alias as '{0}' in group '{1}' as the operation is not " +
                             "supported. See the exception for details. The previous alias '{2}' with ID " +
                             "'{3}' will be restored.",
                    notSupportedException, alias ?? "<none>", GroupId, previousAlias ?? "<none>",
                    lastUpdatedLocalUserGroupAliasId?.ToString() ?? "<none>");
                HandleAliasPublicationFailure(previousAlias, previousLocalUserGroupAliasId);
                return;
            }
            catch (OperationCanceledException operationCanceledException)
            {
                Logger.Error("Failed to publish alias as '{0}' in group '{1}' as the operation was canceled. " +
                             "See the exception for details. The previous alias '{2}' with ID '{3}' will " +
                             "be restored.",
                    operationCanceledException, alias ?? "<none>", GroupId, previousAlias ?? "<none>",
                    lastUpdatedLocalUserGroupAliasId?.ToString() ?? "<none>");
                HandleAliasPublicationFailure(previousAlias, previousLocalUserGroupAliasId);
                return;
            }
            catch (TimeoutException timeoutException)
            {
                Logger.Error("Failed to publish alias as '{0}' in group '{1}' as the operation timed out. See " +
                             "the exception for details. The previous alias '{2}' with ID '{3}' will be " +
                             "restored.",
                    timeoutException, alias ?? "<none>", GroupId, previousAlias ?? "<none>",
                    lastUpdatedLocalUserGroupAliasId?.ToString() ?? "<none>");
                HandleAliasPublicationFailure(previousAlias, previousLocalUserGroupAliasId);
                return;
            }
            catch (GroupAliasPublicationException groupAliasPublicationException)
            {
                Logger.Error("Failed to publish alias as '{0}' in group '{1}' as the operation timed out. See " +
                             "the exception for details. The previous alias '{2}' with ID '{3}' will be " +
                             "restored.",
                    groupAliasPublicationException, alias ?? "<none>", GroupId, previousAlias ?? "<none>",
                    lastUpdatedLocalUserGroupAliasId?.ToString() ?? "<none>");
                
                // The failure reason is one of the connector reasons and maps to a model failure reason so
                // the underlying connector can returns the connector failure reason cast to the model failure
                // reason.
                GroupAliasStateChangeReason groupAliasStateChangeReason = (GroupAliasStateChangeReason)
                    (groupAliasPublicationException.FailureReason == GroupAliasPublicationFailureReason.AliasTooLong
                        ? GroupAliasStateChangeReason.InfrastructureFailure
                        : GroupAliasStateChangeReason.GroupAliasInUse);
                // The failure reason is passed through so that LastStateChangeReason holds it
                // after the revert transition. The other catch blocks pass no reason, so it is
                // reset to null.
                HandleAliasPublicationFailure(previousAlias, previousLocalUserGroupAliasId,
                    groupAliasStateChangeReason);
                return;
            }
            
            Logger.Verbose("Handling completion of operation to publish alias '{0}' in group '{1}' by " +
                           "declaring alias with retrieved ID '{2}'.",
                alias ?? "<none>", GroupId, localUserGroupAliasId);
            // Success goes through the same ID check as remote notifications. If a later ID was
            // recorded meanwhile, this result is ignored and the state stays as the later update
            // left it.
            SetAlias(alias, localUserGroupAliasId);
        }

        /// <summary>
        /// Sets the alias for the local user in the group or throws an exception if the alias state internally
        /// indicates that the alias is stale because it is older than the latest alias.
        /// </summary>
        /// <param name="alias">
        /// The alias to be set for the local user in the group or <see langword="null" /> to clear the alias.
        /// </param>
        /// <param name="localUserGroupAliasId">
        /// The group alias ID associated with the local user alias.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="localUserGroupAliasId" /> is <see langword="null" />.
        /// </exception>
        private void SetAlias(string alias, ILocalUserGroupAliasId localUserGroupAliasId)
        {
            // A null ID is rejected up front, as the ArgumentNullException above documents.
            AssertionHelper.NotNull(localUserGroupAliasId, nameof(localUserGroupAliasId));
            
            // Ignore the request if the new alias is not the latest alias. Note that continuations are
            // performed within the same logical thread so the comparison is genuine (not subject to updates
            // from other threads that are scheduled independently but due to timing could contend as to which
            // ID is the latest).
            if (!IsLatestGroupAliasId(localUserGroupAliasId, lastUpdatedLocalUserGroupAliasId))
            {
                Logger.Verbose("Abandoning declaring alias '{0}' in group '{1}' with update ID '{2}' as the " +
                               "update ID does not represent a later alias than the current update ID " +
                               "'{3}'. The current alias is '{4}'.",
                    alias ?? "<none>", GroupId, localUserGroupAliasId?.ToString() ?? "<none>",
                    lastUpdatedLocalUserGroupAliasId?.ToString() ?? "<none>", LocalUserAlias ?? "<none>");
                return;
            }
            
            // Determine the associated state that should be set to reflect the provided alias.
            GroupAliasModelState associatedState = GetAssociatedState(alias);
            
            // Note the previous alias prior to clearing it now and completing the publishing action.
            string previousAlias = LocalUserAlias;
            ILocalUserGroupAliasId previousLocalUserGroupAliasId = lastUpdatedLocalUserGroupAliasId;
            
            // Determine whether or not the alias will have changed by declaring the new alias.
            bool aliasWillChange = !string.Equals(alias, previousAlias, StringComparison.Ordinal);
            
            // Finally, declare the new local user alias and group alias ID.
            Logger.Verbose("Declaring alias '{0}' in group '{1}' with update ID '{2}' by setting state as " +
                           "'{3}' as the update ID represents a later alias than the current update ID " +
                           "'{4}'. The current alias is '{5}'.",
                alias ?? "<none>", GroupId, localUserGroupAliasId?.ToString() ?? "<none>", associatedState,
                lastUpdatedLocalUserGroupAliasId?.ToString() ?? "<none>", LocalUserAlias ?? "<none>");
            // The transition action updates the alias and the ID together, so observers of
            // StateChanged see both already applied. The transition returns false if the state
            // machine refuses it, for example when the machine is already in the associated state.
            if (TransitionState(associatedState, transitionAction: () =>
            {
                LocalUserAlias = alias;
                lastUpdatedLocalUserGroupAliasId = localUserGroupAliasId;
            }, aliasWillChange: aliasWillChange))
            {
                // The transition to the state was successful in which case an alias change notification has
                // been raised for the change and notifications need to be sent to other models that are tied
                // to this state (emitting them ourselves maintains symmetry with failure where the state must
                // be restored). The transition might have failed because the requested state is already the
                // state (generally because the alias has not changed) which doesn't prevent the setting of
                // the state or require further consideration at the moment (it's left to the reader to work
                // out the consistency of such an approach from a rendering perspective).
                Logger.Verbose("Handling successful setting of alias '{0}' in group '{1}' by informing " +
                               "participants model.",
                    alias ?? "<none>", GroupId);
                // The participants model is told only after the state and alias are set, so its
                // copy of the local alias follows this model's.
                groupParticipantsModel.SetLocalUserAlias(alias);
                return;
            }

            // If the state machine has changed between examining it and transitioning to the new state, this
            // request to set the alias should be abandoned as there is insufficient state to resolve this
            // state machine conundrum.
            if (stateMachine.State != associatedState)
            {
                Logger.Verbose("Abandoning declaring alias '{0}' in group '{1}' with update ID '{2}' as the " +
                               "current state is '{3}'.",
                    alias ?? "<none>", GroupId, localUserGroupAliasId?.ToString() ?? "<none>", associatedState);
                return;
            }
            
            // If the alias hasn't changed but the state has (for example unpublished changed initializing),
            // update the alias and ID and don't call observers.
            if (!aliasWillChange)
            {
                Logger.Verbose("Abandoning declaring alias '{0}' in group '{1}' as the alias has not changed " +
                               "and the current state is already '{2}'. The local user group alias ID will " +
                               "be advanced from '{3}' to '{4}'.",
                    alias ?? "<none>", GroupId, associatedState, previousLocalUserGroupAliasId?.ToString() ?? "<none>",
                    localUserGroupAliasId?.ToString() ?? "<none>");
                lastUpdatedLocalUserGroupAliasId = localUserGroupAliasId;
                return;
            }

            // The alias has changed but the state has not, which means that observers need to be notified
            // about the state change explicitly because a transition was not triggered. Notify everything
            // except the associated objects which also query the state (more suited to a state machine
            // framework).
            Logger.Verbose("Forcing declaration of alias '{0}' in group '{1}' with update ID '{2}' as the " +
                           "alias has changed from '{3}' with update ID '{4}' but the current state is " +
                           "already '{5}'.",
                alias ?? "<none>", GroupId, localUserGroupAliasId?.ToString() ?? "<none>",
                LocalUserAlias ?? "<none>", previousLocalUserGroupAliasId?.ToString() ?? "<none>",
                associatedState);
            // This branch covers an alias that changed while the state stays the same, for example
            // Published to Published with a different remote alias. Because no transition fired,
            // the alias, the ID and the AliasChanged event are applied by hand.
            LocalUserAlias = alias;
            lastUpdatedLocalUserGroupAliasId = localUserGroupAliasId;
            
            Logger.Info("Alias in group '{0}' has changed from '{1}' with update ID '{2}' to '{3}' with " +
                        "update ID '{4}'. The current state is '{5}'. The change will be propagated and the " +
                        "participants model will be informed.",
                GroupId, previousAlias ?? "<none>", previousLocalUserGroupAliasId?.ToString() ?? "<none>",
                LocalUserAlias ?? "<none>", lastUpdatedLocalUserGroupAliasId?.ToString() ?? "<none>",
                associatedState);
            // StateChanged is not raised here because the state did not change. Only AliasChanged
            // and the participants model are informed.
            EventUtilities.SafeRaise(this, ref AliasChanged, EventArgs.Empty);
            
            groupParticipantsModel.SetLocalUserAlias(alias);
        }

        /// <summary>
        /// Handles failure to publish a local user alias in the group by reverting to the previous alias and
        /// setting the state to the previous state accordingly.
        /// </summary>
        /// <param name="previousAlias">
        /// The alias that was previously published or <see langword="null" /> if there was no previous alias.
        /// </param>
        /// <param name="previousLocalUserGroupAliasId">
        /// The group alias ID associated with the previous local user alias.
        /// </param>
        /// <param name="groupAliasStateChangeReason">
        /// The reason why the alias state changed which is <see langword="null" /> if a different event caused
        /// the change in state.
        /// </param>
        private void HandleAliasPublicationFailure(string previousAlias,
            ILocalUserGroupAliasId previousLocalUserGroupAliasId,
            GroupAliasStateChangeReason? groupAliasStateChangeReason = null)
        {
            // Abort the handling of the failed alias publication if the previous alias publication has been
            // superceded by a later publication (subject to further analysis below as it's possible a
            // previous event created a discrepancy between the last ID and this one).
            if (!IsLatestGroupAliasId(previousLocalUserGroupAliasId, lastUpdatedLocalUserGroupAliasId))
            {
                Logger.Verbose("Abandoning handling of failed alias publication in group '{0}' as the " +
                               "previous alias '{1}' with ID '{2}' does not represent the latest group " +
                               "alias ID. The current alias is '{3}' with ID '{4}'.",
                    GroupId, previousAlias ?? "<none>", previousLocalUserGroupAliasId?.ToString() ?? "<none>",
                    LocalUserAlias ?? "<none>", lastUpdatedLocalUserGroupAliasId);
                return;
            }
            
            // Determine the associated state that should be set to reflect the provided alias.
            GroupAliasModelState associatedState = GetAssociatedState(previousAlias);
            
            // Finally, revert the local user alias and group alias ID.
            Logger.Verbose("Handling failed alias publication in group '{0}' by reverting to previous alias " +
                           "'{1}' with ID '{2}'.",
                GroupId, previousAlias ?? "<none>", previousLocalUserGroupAliasId?.ToString() ?? "<none>");
            // The revert always reports the alias as changing, even when the previous alias equals
            // the current one. The target state is NotPublished when there was no previous alias
            // and Published otherwise, which are both permitted exits from Publishing and
            // Unpublishing.
            if (!TransitionState(associatedState, groupAliasStateChangeReason, () =>
            {
                LocalUserAlias = previousAlias;
            }, true))
            {
                // If the state machine has changed between examining it and transitioning to the new state,
                // this request to set the alias should be abandoned as there is insufficient state to resolve
                // this state machine conundrum.
                Logger.Verbose("Ignoring failure to revert failed alias publication in group '{0}' to " +
                               "previous alias '{1}' with ID '{2}'. The current state is '{3}'.",
                    GroupId, previousAlias ?? "<none>", previousLocalUserGroupAliasId?.ToString() ?? "<none>",
                    stateMachine.State);
            }
        }

        /// <summary>
        /// Asserts that the alias of the local user in the group can be changed.
        /// </summary>
        /// <exception cref="InvalidModelStateException">
        /// Thrown when the model is not in a valid state for the alias to be changed.
        /// </exception>
        private void AssertAliasChangeable()
        {
            // Initial, Initializing, Disabled, Publishing, Unpublishing and Disposed all throw.
            // This includes Disabled, even though disabling is described as making operations
            // no-ops.
            GroupAliasModelState groupAliasModelState = stateMachine.State;
            switch (groupAliasModelState)
            {
                case GroupAliasModelState.Published:
                case GroupAliasModelState.NotPublished:
                    break;
                default:
                    throw new InvalidModelStateException(
                        $"Cannot change alias in group '{GroupId}' as the current state is " +
                        $"'{groupAliasModelState}'.");
            }
        }

        /// <summary>
        /// Awaits group alias discovery asynchronously.
        /// </summary>
        /// <param name="groupAliasDiscoveryResultTask">
        /// The task representing the result of group alias discovery for the group.
        /// </param>
        private async void AwaitGroupAliasDiscovery(
            Task<GroupAliasesDiscoveryResult> groupAliasDiscoveryResultTask)
        {
            // Guard against erroneous input.
            AssertionHelper.NotNull(groupAliasDiscoveryResultTask, nameof(groupAliasDiscoveryResultTask));
            
            // Process the discovery operation result.
            GroupAliasesDiscoveryResult groupAliasDiscoveryResult;
            try
            {
                // Any failure of discovery is turned into a disabled model.
                groupAliasDiscoveryResult = await groupAliasDiscoveryResultTask;
            }
            catch (OperationCanceledException operationCanceledException)
            {
                Logger.Error("Failed to discover group aliases for group '{0}' as the operation was " +
                             "canceled. See the exception for details. The local group alias will be " +
                             "declared unpublished and the group participants will be initialied with no " +
                             "published aliases.",
                    operationCanceledException, groupParticipantsModel.GroupId);
                // A failed discovery disables the model for good, because Disabled can only move
                // to Disposed.
                HandleGroupAliasDiscoveryFailure();
                return;
            }
            catch (TimeoutException timeoutException)
            {
                Logger.Error("Failed to discover group aliases for group '{0}' as the operation timed out. " +
                             "See the exception for details. The local group alias will be declared " +
                             "unpublished and the group participants will be initialied with no published " +
                             "aliases.",
                    timeoutException, groupParticipantsModel.GroupId);
                HandleGroupAliasDiscoveryFailure();
                return;
            }
            catch (Exception exception)
            {
                Logger.Error("Failed to discover group aliases for group '{0}'. See the exception for " +
                             "details. The local group alias will be declared unpublished and the group " +
                             "participants will be initialied with no published aliases.",
                    exception, groupParticipantsModel.GroupId);
                HandleGroupAliasDiscoveryFailure();
                return;
            }
            
            // Declare the group alias as no longer being in the initializing state.
            Logger.Verbose("Handling completion of group alias discovery operation in group '{0}' by " +
                           "processing discovery result '{1}'.",
                GroupId, groupAliasDiscoveryResult);
            if (groupAliasDiscoveryResult.LocalUserGroupAlias == null)
            {
                Logger.Verbose("Declaring group alias as unpublished in group '{0}' as no group alias data " +
                               "was returned in the discovery result. The session ID will be initialized " +
                               "as '{1}'.",
                    GroupId, groupAliasDiscoveryResult.SessionId);
                // Setting the session ID inside the transition action makes it available before
                // OnStateChanged starts the queue. Queued notifications therefore compare against
                // the discovered session.
                if (!TransitionState(GroupAliasModelState.NotPublished, transitionAction: () =>
                {
                    sessionId = groupAliasDiscoveryResult.SessionId;
                }))
                {
                    Logger.Verbose("Ignoring failure to declare group alias as unpublished in group '{0}'. " +
                                   "The current state is '{1}'.",
                        GroupId, stateMachine.State);
                    // When the transition fails, for example after Dispose during discovery, the
                    // participants model is not initialized.
                    return;
                }
            }
            else
            {
                Logger.Verbose("Declaring group alias published in group '{0}' with discovered alias '{1}'. " +
                               "The session ID will be initialized as '{2}'.",
                    GroupId, groupAliasDiscoveryResult.LocalUserGroupAlias,
                    groupAliasDiscoveryResult.SessionId);
                // The discovered alias is taken as discovered, without trimming or any length
                // check, and no alias ID is recorded. The first notification or publication
                // afterwards is therefore accepted whatever its ID.
                if (!TransitionState(GroupAliasModelState.Published, transitionAction: () =>
                {
                    LocalUserAlias = groupAliasDiscoveryResult.LocalUserGroupAlias;
                    sessionId = groupAliasDiscoveryResult.SessionId;
                }, aliasWillChange: true))
                {
                    Logger.Verbose("Ignoring failure to declare group alias as published in group '{0}'. " +
                                   "The current state is '{1}'.",
                        GroupId, stateMachine.State);
                    return;
                }
            }
            
            IReadOnlyDictionary<string, string> discoveredRemoteAliasesById =
                groupAliasDiscoveryResult.RemoteParticipantAliasesById;
            // The local user is added to the participant aliases only when discovery returned an
            // alias for them. Otherwise the remote aliases are passed on unchanged.
            if (LocalUserAlias != null)
            {
                Logger.Verbose("Completing handling of discovered group aliases for group '{0}' by " +
                               "initializing group participants model '{1}' with discovered remote " +
                               "participant aliases and local user alias '{2}' from session '{3}'.",
                    GroupId, discoveredRemoteAliasesById.Count, LocalUserAlias,
                    groupAliasDiscoveryResult.SessionId);
                // The copy uses case-insensitive keys. Add throws ArgumentException if the local
                // user ID is already among the remote keys under any casing.
                Dictionary<string, string> aliasesById = discoveredRemoteAliasesById.ToDictionary(
                    keyValuePair => keyValuePair.Key, keyValuePair => keyValuePair.Value,
                    StringComparer.OrdinalIgnoreCase);
                aliasesById.Add(sessionStateModel.LocalUserId, LocalUserAlias);
                discoveredRemoteAliasesById = aliasesById;
            }
            else
            {
                Logger.Verbose("Completing handling of discovered group aliases for group '{0}' by " +
                               "initializing group participants model with '{1}' discovered remote " +
                               "participant aliases from session '{2}'. No local user alias was discovered.",
                    GroupId, discoveredRemoteAliasesById.Count, groupAliasDiscoveryResult.SessionId);
            }
            groupParticipantsModel.InitializeAliases(discoveredRemoteAliasesById,
                groupAliasDiscoveryResult.SessionId);
        }

        /// <summary>
        /// Attempts to transition to the specified state.
        /// </summary>
        /// <param name="newState">
        /// The state to attempt to transition to.
        /// </param>
        /// <param name="groupAliasStateChangeReason">
        /// The reason why the alias state changed or <see langword="null" /> if this transition is occurring
        /// as the result of another event. The value will be applied to the last state change reason when the
        /// transition is actually applied.
        /// </param>
        /// <param name="transitionAction">
        /// A delegate to invoke to effect any model state transtions that must occur once the state machine is
        /// locked on entry and are the result of change outside the model. May be <see langword="null" />.
        /// </param>
        /// <param name="aliasWillChange">
        /// <see langword="true" /> to indicate that the alias will change as a result of the change in state;
        /// otherwise, <see langword="false" />.
        /// </param>
        /// <returns>
        /// <see langword="true" /> when the state change was successful; otherwise, <see langword="false" />.
        /// </returns>
        private bool TransitionState(GroupAliasModelState newState,
            GroupAliasStateChangeReason? groupAliasStateChangeReason = null, Action transitionAction = null,
            bool aliasWillChange = false)
        {
            return stateMachine.Transition(newState, () =>
            {
                // The reason is overwritten on every applied transition. Transitions that pass no
                // reason reset it to null, so it describes only the latest change.
                LastStateChangeReason = groupAliasStateChangeReason;
                // The action runs inside the state machine's transition. Values it sets are
                // therefore in place before StateChanged is raised.
                transitionAction?.Invoke();
            }, aliasWillChange);
        }

        /// <summary>
        /// Handles failure of unconditional group alias discovery by initializing the group alias as disabled
        /// which results in all model operations becoming no-ops.
        /// </summary>
        private void HandleGroupAliasDiscoveryFailure()
        {
            // Transition the state to no longer initializing, by declaring group aliases as disabled and
            // clearing out all existing state.
            if (!TransitionState(GroupAliasModelState.Disabled))
            {
                Logger.Verbose("Ignoring failure to declare group alias model for group '{0}' as unpublished. " +
                               "The current state is '{1}'.",
                    groupParticipantsModel.GroupId, stateMachine.State);
                return;
            }
            
            // Complete initialization of the participants model as well to ensure that no state is left
            // dangling.
            groupParticipantsModel.InitializeWithNoPublishedAliases();
        }

        /// <summary>
        /// Handles state changes by forwarding them onto subscribers.
        /// </summary>
        private void OnStateChanged(object sender, StateChangedEventArgs<GroupAliasModelState> stateChangedEventArgs)
        {
            // The cast assumes every transition carries a bool as metadata. TransitionState always
            // passes aliasWillChange, so no other transition path may be added without one.
            bool aliasWillChange = (bool)stateChangedEventArgs.Metadata;
            
            // If alias publishing initialization has completed (for the initial sit-in), start the change
            // queue and wait for things to quiesce before making changes to alias publishing state (which may
            // result if further changes) and before responding to locally initiated changes (which may be made
            // on the basis of consistent state).
            if (stateChangedEventArgs.PreviousState == GroupAliasModelState.Initializing &&
                stateChangedEventArgs.NewState != GroupAliasModelState.Disabled &&
                stateChangedEventArgs.NewState != GroupAliasModelState.Disposed)
            {
                Logger.Info("Group alias model state for group '{0}' has changed from '{1}' to '{2}'. The " +
                            "alias change queue will be started and the change will be propagated with " +
                            "alias has changed '{3}'.",
                    groupParticipantsModel.GroupId, stateChangedEventArgs.PreviousState,
                    stateChangedEventArgs.NewState, aliasWillChange);
                aliasChangeActionQueue.Start();
            }
            else
            {
                Logger.Info("Group alias model state for group '{0}' has changed from '{1}' to '{2}'. The " +
                            "current alias is '{3}'. The change will be propagated with alias has changed " +
                            "'{4}'.",
                    groupParticipantsModel.GroupId, stateChangedEventArgs.PreviousState,
                    stateChangedEventArgs.NewState, LocalUserAlias ?? "<none>", aliasWillChange);
            }
                
            // State changes are forwarded after the queue has started, so subscribers reacting to
            // initialization can already rely on queued changes being processed.
            EventUtilities.SafeRaise(this, ref StateChanged, new GroupAliasStateChangedEventArgs(
                stateChangedEventArgs.PreviousState, stateChangedEventArgs.NewState, aliasWillChange));
        }

        /// <summary>
        /// Asserts that the object has not been disposed.
        /// </summary>
        /// <param name="message">
        /// The message that must be supplied in this instance when the instance has been disposed.
        /// </param>
        /// <exception cref="ObjectDisposedException">
        /// Thrown when there has been an attempt to call anything other than <see cref="Dispose" /> when this
        /// instance has been disposed.
        /// </exception>
        private void AssertNotDisposed(string message)
        {
            // The message is required so that every ObjectDisposedException carries context about
            // the operation that was attempted.
            AssertionHelper.NotNull(message, nameof(message));
            if (stateMachine.State == GroupAliasModelState.Disposed)
                throw new ObjectDisposedException(nameof(GroupAliasModel), message);
        }
    }
}
