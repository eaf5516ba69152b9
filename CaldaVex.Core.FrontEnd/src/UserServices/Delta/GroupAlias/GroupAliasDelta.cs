/*
 * Tracks which alias-related properties of one group (its alias state and the local user's alias)
 * have changed but not yet been sent, as a flag set in nonFlushedProperties. Model events feed
 * flags in through MarkPropertiesAsNonFlushed, which raises DeltaChanged only when the set gains a
 * flag. Flush turns the pending flags into update objects built from the model's current values
 * and then empties the set. Revert(updates) puts back the flags of updates that were handed out,
 * while Revert() recomputes the set from the model as it is now. Flush and both Revert overloads
 * assert that Dispose has not run, and Dispose detaches the model handlers.
 */
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupAlias;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;
using System.Collections.Generic;
using System.Linq;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupAlias
{
	internal sealed class GroupAliasDelta : IGroupAliasDelta
	{
		/// <summary>
		/// Guards the instance: TrySet lets only the first Dispose call detach handlers, and the
		/// Flush and Revert methods assert against it.
		/// </summary>
		private readonly DisposalFlag disposalFlag = new DisposalFlag("Group Alias Delta");
		private readonly IGroupAliasModel groupAliasModel;
		private readonly IGroupAliasDeltaUtilities groupAliasDeltaUtilities;

		/// <summary>
		/// Pending GroupAliasProperties flags; None means there is nothing to send.
		/// </summary>
		private GroupAliasProperties nonFlushedProperties;

		public GroupAliasDelta(IGroupAliasModel groupAliasModel, IGroupAliasDeltaUtilities groupAliasDeltaUtilities)
		{
			AssertionHelper.NotNull(groupAliasModel, "groupAliasModel");
			AssertionHelper.NotNull(groupAliasDeltaUtilities, "groupAliasDeltaUtilities");

			this.groupAliasModel = groupAliasModel;
			this.groupAliasDeltaUtilities = groupAliasDeltaUtilities;

			// From here on, model events mark flags; both handlers stay attached until Dispose
			// removes them.
			this.groupAliasModel.StateChanged += OnStateChanged;
			this.groupAliasModel.AliasChanged += OnAliasChanged;
		}

		public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

		public void Dispose()
		{
			if (!disposalFlag.TrySet())
			{
				return;
			}

			groupAliasModel.StateChanged -= OnStateChanged;
			groupAliasModel.AliasChanged -= OnAliasChanged;
		}

		public IEnumerable<AbstractGroupAliasUpdate> Flush()
		{
			disposalFlag.AssertNotDisposed("Cannot flush group alias delta as this instance has been disposed.");

			// An empty set yields an empty sequence, never null, and leaves the flags untouched.
			if (nonFlushedProperties == GroupAliasProperties.None)
			{
				Logger.Verbose("Flushing empty updates for group alias delta for group '{0}' as no properties are marked as non-flushed.",
					groupAliasModel.GroupId);
				return Enumerable.Empty<AbstractGroupAliasUpdate>();
			}

			var groupAliasUpdates = new List<AbstractGroupAliasUpdate>();

			// Values are read from the model at flush time, not when the event fired, so several
			// changes collapse into one update with the latest value: two alias changes before a
			// flush give a single GroupAliasUserUpdate carrying the second alias.
			if (nonFlushedProperties.HasFlag(GroupAliasProperties.State))
			{
				// The model state is mapped through the utilities and paired with the model's last
				// state change reason.
				groupAliasUpdates.Add(new GroupAliasStateUpdate(groupAliasDeltaUtilities.GetGroupAliasState(groupAliasModel.State), groupAliasModel.LastStateChangeReason));
			}

			if (nonFlushedProperties.HasFlag(GroupAliasProperties.Alias))
			{
				groupAliasUpdates.Add(new GroupAliasUserUpdate(groupAliasModel.LocalUserAlias));
			}

			Logger.Verbose("Flushing updates '{0}' for group alias delta for group '{1}'. The current group model state is '{2}'.",
				string.Join(", ", groupAliasUpdates), groupAliasModel.GroupId, groupAliasModel.State);

			// Cleared only after the list is built; the returned list can be passed back to
			// Revert(updates) to mark these flags again.
			nonFlushedProperties = GroupAliasProperties.None;

			return groupAliasUpdates;
		}

		public void Revert(IEnumerable<AbstractGroupAliasUpdate> groupAliasUpdates)
		{
			AssertionHelper.NotNull(groupAliasUpdates, "groupAliasUpdates");

			disposalFlag.AssertNotDisposed("Cannot revert group alias delta as this instance has been disposed.");

			// Identify the property flags from the provided updates
			var propertiesToMarkAsNonFlushed = GroupAliasProperties.None;

			// Each update type maps to exactly one flag, so duplicates just set the same flag
			// again; an unknown type throws before anything is marked, leaving the pending set
			// unchanged.
			foreach (var groupAliasUpdate in groupAliasUpdates)
			{
				if (groupAliasUpdate is GroupAliasUserUpdate)
				{
					propertiesToMarkAsNonFlushed |= GroupAliasProperties.Alias;
				}
				else if (groupAliasUpdate is GroupAliasStateUpdate)
				{
					propertiesToMarkAsNonFlushed |= GroupAliasProperties.State;
				}
				else
				{
					throw new ArgumentException(string.Format("Cannot revert unrecognized group alias update '{0}'.", groupAliasUpdate));
				}
			}

			// Just apply all found properties, even if no relevant change has happened that would cause the updated properties to notify changes
			if (propertiesToMarkAsNonFlushed == GroupAliasProperties.None)
			{
				// An empty input sequence is the case that reaches here.
				Logger.Verbose("Abandoning reverting group alias delta for group '{0}' from group alias updates '{1}' as no properties were identified.",
					groupAliasModel.GroupId, groupAliasUpdates.Any() ? string.Join(", ", groupAliasUpdates) : "<none>");
				return;
			}

			Logger.Verbose("Reverting group alias delta for group '{0}' from group alias updates '{1}' by marking properties '{2}' as non-flushed.",
				groupAliasModel.GroupId, groupAliasUpdates.Any() ? string.Join(", ", groupAliasUpdates) : "<none>", propertiesToMarkAsNonFlushed);

			// Merged with rather than replacing the pending set, so flags raised by events since
			// the flush are kept.
			MarkPropertiesAsNonFlushed(propertiesToMarkAsNonFlushed);
		}

		public void Revert()
		{
			disposalFlag.AssertNotDisposed("Cannot revert group alias delta as this instance has been disposed.");

			// We are unable to be sure exactly what changes have been flushed persistently, so conservatively apply all updates
			var groupAliasModelState = groupAliasModel.State;
			var groupAliasState = groupAliasDeltaUtilities.GetGroupAliasState(groupAliasModelState);

			var groupAliasProperties = GroupAliasProperties.None;

			// State is re-sent only when the mapped state is something other than NotPublished.
			if (groupAliasState != GroupAliasState.NotPublished)
			{
				// For example, a mapped state of NotPublished leaves State unset, while any other
				// mapped state marks it.
				groupAliasProperties |= GroupAliasProperties.State;
			}

			// The most conservative approach is to always include the alias so that all sessions are closed, however, then users send group messages but no session can be established as all clients have erased the alias for old sessions
			// We therefore just always attempt to update the alias if we know the alias, and if the local user has no idea what the old alias was on the other clients, then whatever, session won't establish
			if (!string.IsNullOrEmpty(groupAliasModel.LocalUserAlias))
			{
				// A null or empty alias leaves Alias unset.
				groupAliasProperties |= GroupAliasProperties.Alias;
			}

			Logger.Verbose("Reverting notification of group alias change for group '{0}' by setting non-flushed properties as '{1}'. The group alias model state is '{2}', the calculated alias state is '{3}' and the alias is '{4}'.",
				groupAliasModel.GroupId, groupAliasProperties, groupAliasModelState, groupAliasState, groupAliasModel.LocalUserAlias ?? "<none>");

			// Replaces the pending set outright, so any earlier flag not recomputed above is
			// dropped; no DeltaChanged is raised here.
			nonFlushedProperties = groupAliasProperties;
		}

		private void OnAliasChanged(object sender, EventArgs eventArgs)
		{
			Logger.Verbose("Handling notification of group alias change for group '{0}' by marking alias as non-flushed.",
				groupAliasModel.GroupId);

			MarkPropertiesAsNonFlushed(GroupAliasProperties.Alias);
		}

		private void OnStateChanged(object sender, GroupAliasStateChangedEventArgs groupAliasStateChangedEventArgs)
		{
			var previousState = groupAliasStateChangedEventArgs.PreviousState;
			var newState = groupAliasStateChangedEventArgs.NewState;
			// The utilities decide whether this transition counts as an alias state change; a
			// transition that does not count, with no alias change, marks nothing.
			var stateIsAliasState = groupAliasDeltaUtilities.IsGroupAliasStateChange(previousState, newState);
			var aliasHasChanged = groupAliasStateChangedEventArgs.AliasHasChanged;

			var groupAliasProperties = GroupAliasProperties.None;

			if (stateIsAliasState)
			{
				groupAliasProperties |= GroupAliasProperties.State;
			}

			if (aliasHasChanged)
			{
				groupAliasProperties |= GroupAliasProperties.Alias;
			}

			if (groupAliasProperties == GroupAliasProperties.None)
			{
				Logger.Verbose("Ignoring notification of group alias state change for group '{0}' from '{1}' to '{2}' with no alias change as the state change does not represent an alias state change.",
					groupAliasModel.GroupId, previousState, newState);
				return;
			}

			Logger.Verbose("Handling notification of group alias state change for group '{0}' from '{1}' to '{2}' with alias change '{3}' by marking properties '{4}' as non-flushed.",
				groupAliasModel.GroupId, previousState, newState, aliasHasChanged, groupAliasProperties);

			MarkPropertiesAsNonFlushed(groupAliasProperties);
		}

		private void MarkPropertiesAsNonFlushed(GroupAliasProperties groupAliasProperties)
		{
			// Example: with State pending, an incoming Alias gives State|Alias, which differs, so
			// it is stored and DeltaChanged fires; an incoming State gives the same set and
			// returns without an event.
			var newUpdatedProperties = nonFlushedProperties | groupAliasProperties;

			if (newUpdatedProperties == nonFlushedProperties)
			{
				Logger.Verbose("Abandoning marking group alias properties '{0}' for group '{1}' as non-flushed as the non-flushed properties are already '{2}'.",
					groupAliasProperties, groupAliasModel.GroupId, nonFlushedProperties);
				return;
			}

			Logger.Verbose("Notifying of group alias delta change for group '{0}' as non-flushed properties have changed from '{1}' to '{2}'.",
				groupAliasModel.GroupId, nonFlushedProperties, newUpdatedProperties);

			nonFlushedProperties = newUpdatedProperties;

			// The event carries the group id and a null payload.
			EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(groupAliasModel.GroupId, null));
		}
	}
}
