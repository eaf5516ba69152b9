/*
 * Tracks which participants belong to one group and their aliases, driven by connector events that
 * are filtered to this group and handed to two action queues. A per-instance state machine orders
 * setup: InitializeParticipants moves Initial to AwaitingAliases, then InitializeAliases or
 * InitializeWithNoPublishedAliases moves it to Initialized, and Disposed can be reached from any
 * of these. Entering AwaitingAliases starts the participant-change queue and entering Initialized
 * starts the alias-change queue, so queued connector changes are processed only after the matching
 * initialization step. Every change to the participant dictionary is reported through
 * GroupParticipantsChanged, and each added participant also raises GroupParticipantAdded.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Concurrency;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    ///  Defines the state of a <see cref="GroupParticipantsModel" /> instance.
    /// </summary>
    internal enum GroupParticipantsModelState
    {
        /* Indicates that the group participants model has been initialized.*/
        Initial,

        /* Indicates that the group participants model is awaiting participant aliases.*/
        AwaitingAliases,

        /* Indicates that the group participants model has been initialized, including participant aliases. */
        Initialized,

        /* Indicates that the group participants model has been disposed. */
        Disposed
    }

    /// <summary>
    ///  Defines a model which contains the participants of a group.
    /// </summary>
    internal sealed class GroupParticipantsModel : IGroupParticipantsModel
    {
        /// <summary>
        /// Shared by every instance and configured once in the static constructor; each instance
        /// builds its own machine from it, so the allowed transitions are the same for all groups.
        /// </summary>
        private static readonly StateMachineFactory<GroupParticipantsModelState> StateMachineFactory;

        /// <summary>
        /// Holds this instance's lifecycle state; its StateChanged event is what starts the action
        /// queues.
        /// </summary>
        private readonly StateMachine<GroupParticipantsModelState> stateMachine;
        
        private readonly IConnector connector;
        private readonly ISessionStateModel sessionStateModel;

        /// <summary>
        /// Receives participant join and leave changes from the connector; started in
        /// OnStateChanged when the model enters AwaitingAliases.
        /// </summary>
        private readonly IActionQueue participantChangeActionQueue;
        /// <summary>
        /// Receives alias changes from the connector; started in OnStateChanged only when the model
        /// enters Initialized.
        /// </summary>
        private readonly IActionQueue aliasChangeActionQueue;

        /// <summary>
        /// Keyed case-insensitively, so "Bob" and "bob" are the same participant across lookups,
        /// adds and removals.
        /// </summary>
        private readonly IDictionary<string, GroupParticipantModel> participantsById;

        /// <summary>
        /// Session that supplied the initial aliases; stays null when the model is initialized with
        /// no published aliases, and in that case DoHandleAliasChange drops every queued alias
        /// change because a string compared to null is never equal.
        /// </summary>
        private string aliasesSessionId;

        /// <summary>
        ///  Initializes the <see cref="GroupParticipantsModel" /> object by building a state machine
        ///  for transitioning between model states.
        /// </summary>
        static GroupParticipantsModel()
        {
            // Every new machine starts in Initial.
            StateMachineFactory = new StateMachineFactory<GroupParticipantsModelState>(GroupParticipantsModelState.Initial);

            // From Initial the only ways forward are participant initialization or disposal, so
            // aliases cannot be initialized before participants.
            StateMachineFactory
                .When(GroupParticipantsModelState.Initial)
                .CanTransition(GroupParticipantsModelState.AwaitingAliases)
                .CanTransition(GroupParticipantsModelState.Disposed);

            // Either alias initialization path ends in Initialized.
            StateMachineFactory
                .When(GroupParticipantsModelState.AwaitingAliases)
                .CanTransition(GroupParticipantsModelState.Initialized)
                .CanTransition(GroupParticipantsModelState.Disposed);

            // Initialized is terminal apart from disposal, so a second call to any initialize
            // method is refused and throws.
            StateMachineFactory
                .When(GroupParticipantsModelState.Initialized)
                .CanTransition(GroupParticipantsModelState.Disposed);
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="GroupParticipantsModel" /> class with the
        ///  provided group ID which listens to changes via the specified <see cref="IConnector" />.
        /// 
        ///  Changes are proxied from the SDK object to this model via the provided action queues,
        ///  this is done so they can be temporarily suspended if a reconfigure operation is required.
        /// </summary>
        public GroupParticipantsModel(string groupId, ISessionStateModel sessionStateModel, IConnector connector, IActionQueue participantChangeActionQueue, IActionQueue aliasChangeActionQueue)
        {
            // All five arguments are required; no argument may be null.
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(participantChangeActionQueue, nameof(participantChangeActionQueue));
            AssertionHelper.NotNull(aliasChangeActionQueue, nameof(aliasChangeActionQueue));

            GroupId = groupId;

            this.sessionStateModel = sessionStateModel;
            this.connector = connector;

            this.participantChangeActionQueue = participantChangeActionQueue;
            this.aliasChangeActionQueue = aliasChangeActionQueue;

            // Ordinal ignore-case matches how group IDs and session IDs are compared elsewhere in
            // this class.
            participantsById = new Dictionary<string, GroupParticipantModel>(StringComparer.OrdinalIgnoreCase);

            // Each instance gets its own machine, starting in Initial.
            stateMachine = StateMachineFactory.CreateStateMachine();
            // Subscribed before the connector handlers so the queue starts in OnStateChanged are
            // in place before any transition can happen.
            stateMachine.StateChanged += OnStateChanged;

            // The connector raises these events for every group, so both handlers first discard
            // events whose group ID differs from GroupId.
            this.connector.GroupParticipantsChanged += OnGroupParticipantsChanged;
            this.connector.GroupAliasChanged += OnGroupAliasChanged;
        }

        /// <summary>
        ///  Occurs when a participant has been added to the group.
        /// </summary>
        public event EventHandler<GroupParticipantAddedEventArgs> GroupParticipantAdded;

        /// <summary>
        ///  Occurs when the participants of the group have changed.
        /// </summary>
        public event EventHandler<GroupParticipantsChangedEventArgs> GroupParticipantsChanged;

        /// <summary>
        ///  Gets the ID of the group associated with this instance.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        ///  Gets the number of participants in the group.
        /// </summary>
        public int ParticipantCount => participantsById.Count;

        /// <summary>
        ///  Gets the IDs of the participants in the group.
        /// </summary>
        public IEnumerable<string> ParticipantIds => participantsById.Keys.ToList();

        /// <see cref="IDisposable.Dispose" />
        public void Dispose()
        {
            // Disposed has no outgoing transitions, so a second Dispose is refused here and
            // returns without unsubscribing again.
            if (!stateMachine.Transition(GroupParticipantsModelState.Disposed))
            {
                return;
            }

            // Detaching from the connector stops new changes from being queued for this instance.
            connector.GroupParticipantsChanged -= OnGroupParticipantsChanged;
            connector.GroupAliasChanged -= OnGroupAliasChanged;

            stateMachine.StateChanged -= OnStateChanged;
        }

        /// <see cref="IGroupParticipantsModel.InitializeParticipants(IEnumerable{string})" />
        public void InitializeParticipants(IEnumerable<string> participantIds)
        {
            // Each ID must be distinct ignoring case; a repeat such as "A" and "a" makes
            // AddParticipant throw.
            AssertionHelper.NotNull(participantIds, nameof(participantIds));

            // Checked before the transition so a disposed model throws ObjectDisposedException
            // rather than an invalid-state exception.
            AssertNotDisposed("Cannot initialize group participants as this instance has been disposed.");

            // Passed to the state transition below, so participants are only added when the move
            // from Initial to AwaitingAliases is allowed.
            void addParticipant()
            {
                // Count() enumerates the sequence once for the log message, and the loop below
                // enumerates it again.
                Logger.Verbose($"Performing initialization of group participants model for group '{GroupId}' by adding '{participantIds.Count()}' participants");

                /* Expected case. The model is being initialized prior to sending any updates. */
                foreach (var participantId in participantIds)
                {
                    // Each add raises GroupParticipantAdded individually, before the single
                    // combined change event below.
                    AddParticipant(participantId);
                }

                /* Always send out a notification (even if the participant collection is empty). */
                EventUtilities.SafeRaise(this, ref GroupParticipantsChanged, new GroupParticipantsChangedEventArgs(participantsById.Keys, Enumerable.Empty<string>(), new Dictionary<string, GroupParticipantProperties>()));
            }

            // A refused transition means the model has already left Initial, so the participants
            // are not added a second time and the call throws instead.
            if (!stateMachine.Transition(GroupParticipantsModelState.AwaitingAliases, addParticipant))
            {
                throw new InvalidModelStateException("Cannot initialize group participants model as the model has already been initialized.");
            }
        }

        /// <see cref="IGroupParticipantsModel.InitializeWithNoPublishedAliases" />
        public void InitializeWithNoPublishedAliases()
        {
            // Skips alias loading entirely; aliasesSessionId stays null, so later connector alias
            // changes are all discarded and only SetLocalUserAlias can change an alias.
            AssertNotDisposed("Cannot initialize group participant aliases as having no published aliases as this instance has been disposed.");

            // Only allowed from AwaitingAliases, so InitializeParticipants must run first.
            if (!stateMachine.Transition(GroupParticipantsModelState.Initialized))
            {
                throw new InvalidModelStateException($"Cannot initialize group participant as having no published aliases in group '{GroupId}' as the current state is '{stateMachine.State}'.");
            }
        }

        /// <see cref="IGroupParticipantsModel.InitializeAliases(IReadOnlyDictionary{string,string}, string)" />
        public void InitializeAliases(IReadOnlyDictionary<string, string> participantAliasesById, string aliasesSessionId)
        {
            // Both arguments are required; an empty dictionary is allowed and still completes
            // initialization.
            AssertionHelper.NotNull(participantAliasesById, nameof(participantAliasesById));
            AssertionHelper.NotNull(aliasesSessionId, nameof(aliasesSessionId));

            // Checked before the transition so a disposed model throws ObjectDisposedException
            // rather than an invalid-state exception.
            AssertNotDisposed("Cannot initialize group participant aliases as this instance has been disposed.");

            void initializeAliases()
            {
                // Stored before the empty check so later alias changes from this session are
                // accepted even when no initial aliases were supplied.
                this.aliasesSessionId = aliasesSessionId;

                // With no aliases there is nothing to apply or announce, but the state still moves
                // to Initialized.
                if (participantAliasesById.Count == 0)
                {
                    Logger.Verbose($"Abandoning initializing aliases for group participants model '{GroupId}' as no aliases were provided.");
                    return;
                }

                Logger.Verbose($"Initializing group participant aliases for group '{GroupId}' with '{participantAliasesById.Count}' provided aliases.");

                // Collects only the aliases actually applied, for one combined event.
                var updatedProperties = new Dictionary<string, GroupParticipantProperties>(StringComparer.OrdinalIgnoreCase);

                foreach (var aliasEntry in participantAliasesById)
                {
                    var participantId = aliasEntry.Key;
                    var alias = aliasEntry.Value;

                    // Aliases for IDs that are not joined are ignored; for example, aliases for a,
                    // b and c with only a and b joined apply two aliases and report two updates.
                    if (!participantsById.ContainsKey(participantId))
                    {
                        Logger.Verbose($"Skipping initializing alias '{alias}' for participant '{participantId}' in group '{GroupId}' as the participant is not joined.");
                        continue;
                    }

                    Logger.Verbose($"Initializing alias '{alias}' for participant '{participantId}' in group '{GroupId}' as the participant is joined.");
                    // Written directly, without the equality check UpdateAlias makes, so an alias
                    // matching the current value is still reported.
                    participantsById[participantId].Alias = alias;

                    // Every applied alias is reported as an Alias property update for that
                    // participant.
                    updatedProperties.Add(aliasEntry.Key, GroupParticipantProperties.Alias);
                }

                // No event is raised when none of the supplied aliases belonged to a joined
                // participant.
                if (!updatedProperties.Any())
                {
                    Logger.Verbose($"Skipping notifying of initialization of '{participantAliasesById.Count}' aliases for participants in group '{GroupId}' as no participants were joined. There are '{participantsById.Count}' joined participants.");
                    return;
                }

                Logger.Verbose($"Notifying of initialization of '{updatedProperties.Count}' aliases for participants in group '{GroupId}' from '{participantAliasesById.Count}' provided aliases. There are '{participantsById.Count}' joined participants.");

                // Reports only property updates; the joined and left lists are empty because
                // membership did not change.
                EventUtilities.SafeRaise(this, ref GroupParticipantsChanged, new GroupParticipantsChangedEventArgs(Enumerable.Empty<string>(), Enumerable.Empty<string>(), updatedProperties));
            }

            // Only allowed from AwaitingAliases; otherwise the aliases are not applied and the
            // call throws.
            if (!stateMachine.Transition(GroupParticipantsModelState.Initialized, initializeAliases))
            {
                throw new InvalidModelStateException($"Cannot initialize group participant aliases in group '{GroupId}' as the current state is '{stateMachine.State}'.");
            }
        }

        /// <see cref="IGroupParticipantsModel.ParticipantExists(string)" />
        public bool ParticipantExists(string participantId)
        {
            // Lookup ignores case because of the dictionary comparer.
            AssertionHelper.NotNull(participantId, nameof(participantId));

            AssertNotDisposed("Cannot determine group participation as this instance has been disposed.");

            // Reflects membership only; an existing participant may still have a null alias.
            return participantsById.ContainsKey(participantId);
        }

        /// <see cref="IGroupParticipantsModel.GetAlias(string)" />
        public string GetAlias(string participantId)
        {
            // The participant must be joined, otherwise this throws; use ParticipantExists first
            // when unsure.
            AssertionHelper.NotNull(participantId, nameof(participantId));

            AssertNotDisposed("Cannot determine participant alias as this instance has been disposed.");

            if (!participantsById.ContainsKey(participantId))
            {
                throw new InvalidModelStateException("Cannot determine alias for non-existent participant '" + participantId + "'.");
            }

            // May be null when no alias has been set for a joined participant.
            return participantsById[participantId].Alias;
        }

        /// <see cref="IGroupParticipantsModel.SetLocalUserAlias(string)" />
        public void SetLocalUserAlias(string alias)
        {
            // Throws ObjectDisposedException first if disposed, before the state check below.
            AssertNotDisposed("Cannot determine participant alias as this instance has been disposed.");

            // Requires full initialization, so a local alias cannot be set while the model is
            // still in Initial or AwaitingAliases.
            if (stateMachine.State != GroupParticipantsModelState.Initialized)
            {
                throw new InvalidModelStateException($"Cannot set local user alias for group '{GroupId}' as this instance has not been initialized.");
            }

            // Passed to UpdateAlias, whose non-null assertion fails if no local user ID is known.
            var localUserId = sessionStateModel.LocalUserId;

            Logger.Verbose("Setting alias for local user '{0}' in group '{1}' to '{2}'.", localUserId, GroupId, alias ?? "<none>");
            // Goes through the same path as queued changes, so an unchanged alias or a local user
            // who is not joined raises no event.
            UpdateAlias(localUserId, alias);
        }

        /// <summary>
        ///  Determines whether or not this instance has been disposed. If it has, an exception is thrown.
        /// </summary>
        private void AssertNotDisposed(string message)
        {
            // Used by public members so a disposed model fails with ObjectDisposedException
            // carrying a caller-specific message.
            AssertionHelper.NotNull(message, nameof(message));

            if (stateMachine.State == GroupParticipantsModelState.Disposed)
            {
                throw new ObjectDisposedException(nameof(GroupParticipantsModel), message);
            }
        }

        /// <summary>
        ///  Adds the participant wih the provided ID to the model.
        /// </summary>
        private void AddParticipant(string participantId)
        {
            // Callers decide how to handle duplicates: initialization lets the exception below
            // escape, while the join handler checks membership first and returns early.
            AssertionHelper.NotNull(participantId, nameof(participantId));

            if (participantsById.ContainsKey(participantId))
            {
                throw new InvalidOperationException($"The participant '{participantId}' already exists in the model.");
            }

            // New participants start with no alias; aliases arrive later through initialization or
            // alias changes.
            participantsById.Add(participantId, new GroupParticipantModel(participantId, alias: null));

            // Raised per participant, separately from the caller's GroupParticipantsChanged event.
            EventUtilities.SafeRaise(this, ref GroupParticipantAdded, new GroupParticipantAddedEventArgs(GroupId, participantId));
        }

        /// <summary>
        ///  Handles alias change events.
        /// </summary>
        private void OnGroupAliasChanged(object sender, GroupAliasChangedEventArgs groupAliasChangedEventArgs)
        {
            // Group IDs are compared ignoring case; events for other groups are not queued.
            if (!GroupId.Equals(groupAliasChangedEventArgs.GroupId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            Logger.Verbose($"Handling notification of group alias change for participant '{groupAliasChangedEventArgs.ParticipantId}' in group '{groupAliasChangedEventArgs.GroupId}' with alias '{groupAliasChangedEventArgs.Alias ?? "<none>"}' by queuing processing on action queue '{aliasChangeActionQueue}'.");
            // Queued rather than applied here so processing waits until the alias queue is started
            // on entering Initialized.
            aliasChangeActionQueue.Enqueue(DoHandleAliasChange, groupAliasChangedEventArgs);
        }

        /// <summary>
        ///  Handles queued alias change actions.
        /// </summary>
        private void DoHandleAliasChange(GroupAliasChangedEventArgs groupAliasChangedEventArgs)
        {
            // Runs from the alias queue, so the model has already reached Initialized when the
            // queue was started.
            AssertionHelper.NotNull(groupAliasChangedEventArgs, nameof(groupAliasChangedEventArgs));

            var participantId = groupAliasChangedEventArgs.ParticipantId;
            var alias = groupAliasChangedEventArgs.Alias;

            var sessionId = groupAliasChangedEventArgs.SessionId;

            // Only changes from the session that supplied the initial aliases are applied; a null
            // aliasesSessionId never matches, so nothing is applied after
            // InitializeWithNoPublishedAliases.
            if (!sessionId.Equals(aliasesSessionId, StringComparison.OrdinalIgnoreCase))
            {
                Logger.Verbose($"Abandoning processing queued group participant alias change for participant '{participantId}' in group '{GroupId}' with alias '{alias ?? "<none>"}' as the change was issued by a different session '{sessionId}' from the current session '{aliasesSessionId ?? "<none>"}'.");
                return;
            }

            Logger.Verbose($"Processing queued group participant alias change for participant '{participantId}' in group '{GroupId}' with alias '{alias ?? "<none>"}' as the change was issued by the current session '{aliasesSessionId}'.");
            UpdateAlias(participantId, alias);
        }

        /// <summary>
        ///  Updates the model state for the participant with the provided ID to the specified alias.
        /// </summary>
        private void UpdateAlias(string participantId, string alias)
        {
            // A null ID fails the assertion; an unknown ID is only logged and ignored.
            AssertionHelper.NotNull(participantId, nameof(participantId));

            // Aliases for participants who are not joined are dropped rather than stored, so a
            // participant joining later starts with no alias.
            if (!participantsById.ContainsKey(participantId))
            {
                Logger.Verbose("Abandoning setting alias for participant '{0}' in group '{1}' to '{2}' as the participant is not joined.", participantId, GroupId, alias ?? "<none>");
                return;
            }

            var existingAlias = participantsById[participantId].Alias;

            // Ordinal comparison, so a case change such as "sam" to "Sam" counts as a change,
            // while null to null does not.
            if (string.Equals(existingAlias, alias, StringComparison.Ordinal))
            {
                Logger.Verbose("Abandoning setting alias for participant '{0}' in group '{1}' as the alias is already '{2}'.", participantId, GroupId, alias ?? "<none>");
                return;
            }

            // Updated in place on the existing participant model, then reported as a single Alias
            // update.
            participantsById[participantId].Alias = alias;
            Logger.Info($"Participants for group '{GroupId}' have changed as alias for participant '{participantId}' was changed from '{existingAlias ?? "<none>"}' to '{alias ?? "<none>"}'. There are '{participantsById.Count}' participants.");

            EventUtilities.SafeRaise(this, ref GroupParticipantsChanged, new GroupParticipantsChangedEventArgs(Enumerable.Empty<string>(), Enumerable.Empty<string>(), new Dictionary<string, GroupParticipantProperties> { { participantId, GroupParticipantProperties.Alias } }));
        }

        /// <summary>
        ///  Handles group participants change events.
        /// </summary>
        private void OnGroupParticipantsChanged(object sender, GroupParticipantChangedEventArgs groupParticipantChangedEventArgs)
        {
            // Group IDs are compared ignoring case; events for other groups are not queued.
            if (!GroupId.Equals(groupParticipantChangedEventArgs.GroupId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            Logger.Verbose($"Handling notification of group participant change for participant '{groupParticipantChangedEventArgs.Participant}' in group '{groupParticipantChangedEventArgs.GroupId}' for active state '{groupParticipantChangedEventArgs.IsActive}' by queuing processing on action queue '{participantChangeActionQueue}'.");
            // Queued rather than applied here so processing waits until the participant queue is
            // started on entering AwaitingAliases.
            participantChangeActionQueue.Enqueue(DoHandleGroupParticipantChange, groupParticipantChangedEventArgs);
        }

        /// <summary>
        ///  Handles queued group participant change actions.
        /// </summary>
        private void DoHandleGroupParticipantChange(GroupParticipantChangedEventArgs groupParticipantChangedEventArgs)
        {
            // Runs from the participant queue, so participants from InitializeParticipants are
            // already present when these changes apply.
            AssertionHelper.NotNull(groupParticipantChangedEventArgs, nameof(groupParticipantChangedEventArgs));

            var participant = groupParticipantChangedEventArgs.Participant;
            var isActive = groupParticipantChangedEventArgs.IsActive;

            var participantId = participant.UserId;

            Logger.Verbose($"Processing group participant change for participant '{participant}' in group '{GroupId}' for joined state '{isActive}'.");

            // An active participant means a join; anything else is treated as a leave.
            if (isActive)
            {
                // A repeated join, for example for someone already added during initialization, is
                // ignored so AddParticipant does not throw.
                if (participantsById.ContainsKey(participantId))
                {
                    Logger.Verbose($"Abandoning processing of group join for participant '{participantId}' in group '{GroupId}' as the participant is already joined.");
                    return;
                }

                // Raises GroupParticipantAdded first, then the change event below reports the same
                // ID as joined.
                AddParticipant(participantId);
                Logger.Info($"Participants for group '{GroupId}' have changed as participant '{participantId}' was added. There are now '{participantsById.Count}' participants.");

                EventUtilities.SafeRaise(this, ref GroupParticipantsChanged, new GroupParticipantsChangedEventArgs(new[] { participantId }, Enumerable.Empty<string>(), new Dictionary<string, GroupParticipantProperties>()));
            }
            else
            {
                // A leave for someone not joined is ignored, so duplicate leave notifications
                // raise no event.
                if (!participantsById.ContainsKey(participant.UserId))
                {
                    Logger.Verbose($"Abandoning processing of group leave for participant '{participantId}' in group '{GroupId}' as the participant is not joined.");
                    return;
                }

                // Removal drops the stored alias too; if the participant rejoins they start with
                // none.
                participantsById.Remove(participantId);
                Logger.Info($"Participants for group '{GroupId}' has changed as participant '{participantId}' was removed. There are now '{participantsById.Count}' participants.");

                // Reports the single departed ID in the left list, with empty joined and updated
                // collections.
                EventUtilities.SafeRaise(this, ref GroupParticipantsChanged, new GroupParticipantsChangedEventArgs(Enumerable.Empty<string>(), participantId.ToEnumerable(), new Dictionary<string, GroupParticipantProperties>()));
            }
        }

        /// <summary>
        ///  Handles state changes in the state machine managing model state.
        /// </summary>
        private void OnStateChanged(object sender, StateChangedEventArgs<GroupParticipantsModelState> stateChangedEventArgs)
        {
            // Queue starts are tied to state entry, so each queue begins processing right after
            // its initialization step succeeds.
            if (stateChangedEventArgs.NewState == GroupParticipantsModelState.AwaitingAliases)
            {
                Logger.Info($"Participants model for group '{GroupId}' has changed from '{stateChangedEventArgs.PreviousState}' to '{stateChangedEventArgs.NewState}'. There are '{participantsById.Count}' participants. The participant change action queue will be started.");

                /* Group participant changes will start being processed now the group participants model is awaiting participant aliases. */
                participantChangeActionQueue.Start();
            }
            else if (stateChangedEventArgs.NewState == GroupParticipantsModelState.Initialized)
            {
                // Alias changes begin applying only once the initial aliases, or the decision to
                // have none, are in place.
                Logger.Info($"Participants model for group '{GroupId}' has changed from '{stateChangedEventArgs.PreviousState}' to '{stateChangedEventArgs.NewState}'. There are '{participantsById.Count}' participants. The alias change action queue will be started.");

                /* Group participant aliases will start being processed now the group participants model has been initialized with aliases. */
                aliasChangeActionQueue.Start();
            }
            else
            {
                // Covers other transitions such as Disposed, which only log and start no queue.
                Logger.Info($"Participants model for group '{GroupId}' has changed from '{stateChangedEventArgs.PreviousState}' to '{stateChangedEventArgs.NewState}'. There are '{participantsById.Count}' participants.");
            }
        }
    }
}
