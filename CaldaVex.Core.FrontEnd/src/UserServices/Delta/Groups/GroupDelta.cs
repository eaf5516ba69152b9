using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Groups
{
    /// <summary>
    /// Delta of a group. This delta is restricted to properties in <see cref="IGroupModel"/> and its subclasses.
    /// </summary>
    internal sealed class GroupDelta : IGroupDelta
    {
        /// <summary>
        /// All update types.
        /// </summary>
        private static readonly IEnumerable<GroupUpdateType> AllGroupUpdateTypes =
            EnumerableUtilities.CreateEnumerable(GroupUpdateType.JoinedStateUpdate,
                                                 GroupUpdateType.AddInUpdate, GroupUpdateType.DescriptionUpdate,
                                                 GroupUpdateType.DomainUpdate, GroupUpdateType.FilePostableUpdate,
                                                 GroupUpdateType.MessageSendableUpdate, GroupUpdateType.NameUpdate,
                                                 GroupUpdateType.TopicUpdate, GroupUpdateType.EnvironmentNameUpdate);

        /// <summary>
        /// Model of the group to which this delta applies.
        /// </summary>
        private readonly IGroupModel groupModel;

        /// <summary>
        /// Utilities object for the group delta.
        /// </summary>
        private readonly IGroupDeltaUtilities groupDeltaUtilities;

        /// <summary>
        /// Non-flushed update types.
        /// </summary>
        private readonly HashSet<GroupUpdateType> nonFlushedGroupUpdateTypes;

        /// <summary>
        /// Event indicating that the contents of the delta have changed.
        /// </summary>
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Constructs the group delta.
        /// </summary>
        /// <param name="groupModel">Model of the group for which this delta should be responsible. Non-<c>null</c>.</param>
        /// <param name="groupDeltaUtilities">Utilities object. Non-<c>null</c>.</param>
        public GroupDelta(IGroupModel groupModel, IGroupDeltaUtilities groupDeltaUtilities)
        {
            AssertionHelper.NotNull(groupModel, "groupModel");
            AssertionHelper.NotNull(groupDeltaUtilities, "groupDeltaUtilities");

            this.groupModel = groupModel;
            this.groupModel.StateChanged += OnGroupStateChanged;
            this.groupModel.PropertiesChanged += OnPropertiesChanged;

            this.groupDeltaUtilities = groupDeltaUtilities;

            nonFlushedGroupUpdateTypes = new HashSet<GroupUpdateType>();
        }

        /// <summary>
        /// Disposes the group delta, deregisters event handlers registered on group model.
        /// </summary>
        public void Dispose()
        {
            groupModel.StateChanged -= OnGroupStateChanged;
            groupModel.PropertiesChanged -= OnPropertiesChanged;
        }

        /// <summary>
        /// Reverts the delta and all its contents.
        /// </summary>
        public void Revert()
        {
            //clear non-flushed
            nonFlushedGroupUpdateTypes.Clear();

            //populate delta with properties to ensure robust flushability
            GroupState groupState = groupModel.State;

            // The joined state is always marked, even for a group in an internal state, so the
            // receiver can always learn whether the group is joined after a revert.
            nonFlushedGroupUpdateTypes.Add(GroupUpdateType.JoinedStateUpdate);

            // Properties are only queued in states where they are flushable; otherwise only the
            // joined state is pending after the revert.
            if (groupDeltaUtilities.AreGroupPropertiesFlushableInGroupState(groupState))
            {
                //only populate delta if group properties are non-default
                PopulateDeltaWithUpdateTypesForNonDefaultProperties();

                // Like the other revert overload, this method raises a DeltaChanged event after
                // repopulating the set.
                Logger.Verbose(
                    "Declaring delta in group '{0}' as changed as reverting of the full delta for group in state '{1}' generated non-flushed update types for all non-default properties of '{2}'.",
                    groupModel.Id, groupState, string.Join(", ", nonFlushedGroupUpdateTypes));
            }
            else
            {
                Logger.Verbose(
                    "Declaring delta in group '{0}' as changed as reverting of the full delta for group in state '{1}' generated non-flushed update types for joined state only of '{2}'.",
                    groupModel.Id, groupState, string.Join(", ", nonFlushedGroupUpdateTypes));
            }

            //non-flushed update types have changed - raise the event
            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(groupModel.Id));
        }

        /// <summary>
        /// Reverts the given group updates, including their impact on the delta.
        /// </summary>
        /// <param name="groupUpdates">Group updates. Non-<c>null</c>.</param>
        public void Revert(IEnumerable<AbstractGroupUpdate> groupUpdates)
        {
            AssertionHelper.NotNull(groupUpdates, "groupUpdates");

            // Each update is mapped back to its type; an update of an unrecognised class makes the
            // mapping throw ArgumentException before any type is marked.
            List<GroupUpdateType> groupUpdateTypes = groupUpdates.Select(groupDeltaUtilities.GetUpdateTypeFromUpdate).ToList();

            // The event is only raised when at least one type was newly added; reverting updates
            // whose types are already pending changes nothing.
            if (!SetGroupUpdateTypesAsNotFlushed(groupUpdateTypes))
            {
                Logger.Verbose(
                    "Abandoning declaring delta in group '{0}' as changed as non-flushed update types were changed from reverting group update types '{1}'. The non-flushed group update types are '{2}'.",
                    groupModel.Id, string.Join(", ", groupUpdateTypes), string.Join(", ", nonFlushedGroupUpdateTypes));

                return;
            }

            Logger.Verbose(
                "Declaring delta in group '{0}' as changed as non-flushed update types were changed from reverting group update types '{1}'. The non-flushed group update types are '{2}'.",
                groupModel.Id, string.Join(", ", groupUpdateTypes), string.Join(", ", nonFlushedGroupUpdateTypes));

            //non-flushed update type has changed - raise the event
            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(groupModel.Id));
        }

        /// <summary>
        /// Flushes the complete contents of the delta.
        /// </summary>
        /// <returns>Sendable group updates, as appropriate. Non-<c>null</c> but may be empty.</returns>
        public IEnumerable<AbstractGroupUpdate> Flush()
        {
            // Requests every known type, so the whole pending set is emptied in one call.
            return Flush(AllGroupUpdateTypes);
        }

        /// <summary>
        /// Flushes the given update types from the delta.
        /// </summary>
        /// <param name="groupUpdateTypes">Group update types. Non-<c>null</c>.</param>
        /// <returns>Sendable group updates, as appropriate. Non-<c>null</c> but may be empty.</returns>
        public IEnumerable<AbstractGroupUpdate> Flush(IEnumerable<GroupUpdateType> groupUpdateTypes)
        {
            AssertionHelper.NotNull(groupUpdateTypes, "groupUpdateTypes");

            // Remove both filters and clears each requested type in one step, so a type is
            // returned at most once, and requested types that were not pending are dropped. ToList
            // forces the removal to happen here rather than when the result is enumerated later.
            List<GroupUpdateType> actualFlushedUpdates =
                groupUpdateTypes.Where(sendableGroupUpdateType => nonFlushedGroupUpdateTypes.Remove(sendableGroupUpdateType)).ToList();

            // No pending type matched the request, for example an empty request or an empty set;
            // nothing is removed or created.
            if (!actualFlushedUpdates.Any())
            {
                Logger.Verbose(
                    "Flushing empty group updates for requested update types '{0}' for group '{1}' as no update types were marked as non-flushed. The non-flushed group update types are '{2}'.",
                    string.Join(", ", groupUpdateTypes), groupModel.Id, nonFlushedGroupUpdateTypes.Any() ? string.Join(", ", nonFlushedGroupUpdateTypes) : "<none>");

                return Enumerable.Empty<AbstractGroupUpdate>();
            }

            Logger.Verbose(
                "Flushing group update types '{0}' for requested update types '{1}' for group '{2}'. The non-flushed group update types are '{3}'.",
                string.Join(", ", actualFlushedUpdates), string.Join(", ", groupUpdateTypes), groupModel.Id, nonFlushedGroupUpdateTypes.Any() ? string.Join(", ", nonFlushedGroupUpdateTypes) : "<none>");

            // Updates read the model's current values at flush time, not the values at the time of
            // the change, so several changes to one property produce a single update. ToList fixes
            // those values now.
            return actualFlushedUpdates.Select(groupUpdateType => groupDeltaUtilities.CreateGroupUpdate(groupUpdateType, groupModel)).ToList();
        }

        /// <summary>
        /// Invoked to handle the event of group <see cref="IGroupModel"/> properties change.
        /// </summary>
        /// <param name="sender">Source of the event. Non-<c>null</c>.</param>
        /// <param name="groupPropertiesChangedEventArgs">Group properties change event args. This specifies the old and new properties. Non-<c>null</c>.</param>
        private void OnPropertiesChanged(object sender, GroupPropertiesChangedEventArgs groupPropertiesChangedEventArgs)
        {
            // While the group is in an internal state, property changes are not recorded at all;
            // Joined later queues all non-default properties, so nothing is lost on joining.
            if (!groupDeltaUtilities.AreGroupPropertiesFlushableInGroupState(groupModel.State))
            {
                Logger.Verbose(
                    "Ignoring notification of group properties changed for group '{0}' as the current state '{1}' does not represent a state in which properties are flushable.",
                    groupModel.Id, groupModel.State);

                //only update delta if group state is one in which updates are flushable
                return;
            }

            GroupProperties groupProperties = groupPropertiesChangedEventArgs.GroupProperties;
            IEnumerable<GroupUpdateType> updateTypes = groupDeltaUtilities.GetGroupUpdateTypes(groupProperties);

            // A change whose types are all already pending raises no event, since the next flush
            // sends the current values anyway.
            if (!SetGroupUpdateTypesAsNotFlushed(updateTypes))
            {
                Logger.Verbose(
                    "Abandoning declaring delta for group '{0}' as changed during handling of notification of changed properties '{1}' as all of the corresponding update types '{2}' were already marked as non-flushed. The non-flushed group update types are '{3}'.",
                    groupModel.Id, groupProperties, string.Join(", ", updateTypes), string.Join(", ", nonFlushedGroupUpdateTypes));

                return;
            }

            Logger.Verbose(
                "Declaring delta for group '{0}' as changed as final step of handling of notification of changed properties '{1}' as at least one of the corresponding update types '{2}' were already marked as non-flushed. The non-flushed group update types are '{3}'.",
                groupModel.Id, groupProperties, string.Join(", ", updateTypes), string.Join(", ", nonFlushedGroupUpdateTypes));

            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(groupModel.Id));
        }

        /// <summary>
        /// Invoked to handle the event of group <see cref="IGroupModel"/> state change.
        /// </summary>
        /// <param name="sender">Source of the event. Non-<c>null</c>.</param>
        /// <param name="stateChangedEventArgs">State change event args. This specifies the old and new states. Non-<c>null</c>.</param>
        private void OnGroupStateChanged(object sender, StateChangedEventArgs<GroupState> stateChangedEventArgs)
        {
            GroupState newState = stateChangedEventArgs.NewState;
            GroupState previousState = stateChangedEventArgs.PreviousState;

            // Joined is handled before the general joined-state check so that the non-default
            // properties are also queued, which may have been skipped while in an internal state.
            if (newState == GroupState.Joined)
            {
                //represents potential joining of group
                nonFlushedGroupUpdateTypes.Add(GroupUpdateType.JoinedStateUpdate);

                //populate delta with properties to ensure robust flushability
                PopulateDeltaWithUpdateTypesForNonDefaultProperties();

                Logger.Verbose(
                    "Handling notification of group state change for group '{0}' from '{1}' to '{2}' by marking non-default properties as non-flushed updates and declaring delta as changed. The non-flushed group update types are '{3}'.",
                    groupModel.Id, previousState, newState, string.Join(", ", nonFlushedGroupUpdateTypes));

                //joined state update - we raise the event even if some types were previously marked as non-flushed
                EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(groupModel.Id));
            }
            else if (groupDeltaUtilities.IsJoinedStateChange(previousState, newState))
            {
                // HashSet.Add returning false means the joined state is already pending; raising
                // the event again would add nothing.
                if (!nonFlushedGroupUpdateTypes.Add(GroupUpdateType.JoinedStateUpdate))
                {
                    Logger.Verbose(
                        "Handling notification of group state change for group '{0}' from '{1}' to '{2}' by taking no action as the joined state was already marked as a non-flushed update. The non-flushed group update types are '{3}'.",
                        groupModel.Id, previousState, newState, string.Join(", ", nonFlushedGroupUpdateTypes));

                    //joined state change already flushable
                    return;
                }

                Logger.Verbose(
                    "Handling notification of group state change for group '{0}' from '{1}' to '{2}' by declaring delta as changed as the joined state was not previously marked as a non-flushed update. The non-flushed group update types are '{3}'.",
                    groupModel.Id, previousState, newState, string.Join(", ", nonFlushedGroupUpdateTypes));

                //joined state update
                EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(groupModel.Id));
            }
            else
            {
                // Transitions that map to the same joined state, for example Ended to Disposed,
                // both Idle, need no update.
                Logger.Verbose(
                    "Handling notification of group state change for group '{0}' from '{1}' to '{2}' by taking no action as the transition does not represent a change in joined state.",
                    groupModel.Id, previousState, newState);
            }
        }

        /// <summary>
        /// Sets group update types as non-flushed.
        /// </summary>
        /// <param name="groupUpdateTypes">Group update types.</param>
        /// <returns>Whether the group update type set was changed.</returns>
        private bool SetGroupUpdateTypesAsNotFlushed(IEnumerable<GroupUpdateType> groupUpdateTypes)
        {
            AssertionHelper.NotNull(groupUpdateTypes, "groupUpdateTypes");

            // The non-short-circuit | makes Add run for every type; with || the rest would be
            // skipped once one Add returned true. The result is true if any type was newly added.
            return groupUpdateTypes.Aggregate(
                false,
                (current, sendableGroupUpdateType) => nonFlushedGroupUpdateTypes.Add(sendableGroupUpdateType) | current);
        }

        /// <summary>
        /// Populates the delta with updates for non-default group properties.
        /// </summary>
        private void PopulateDeltaWithUpdateTypesForNonDefaultProperties()
        {
            // Adds without raising an event; callers decide whether to raise DeltaChanged.
            foreach (GroupUpdateType groupUpdateType in groupDeltaUtilities.GetGroupUpdateTypesForNonDefaultProperties(groupModel))
            {
                nonFlushedGroupUpdateTypes.Add(groupUpdateType);
            }
        }
    }
}
