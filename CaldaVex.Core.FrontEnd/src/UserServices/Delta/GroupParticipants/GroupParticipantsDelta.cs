/*
 * Records, for each participant of one group, which changes still need to be sent, keyed by
 * participant id in nonFlushedGroupParticipantDeltaFlagsById. Participant-change events from the
 * model are folded in through ApplyGroupParticipantDeltaFlags, and DeltaChanged is raised when a
 * participant id enters the map for the first time. Flush builds a GroupParticipantsUpdate from
 * the model's current data, listing ids no longer in the model as joined-or-left and giving ids
 * still present their property updates, then clears the map. Revert(update) marks the participants
 * of an update again, and Revert() rebuilds the map from every current participant. Flush and both
 * Revert overloads assert that Dispose has not run.
 */
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;
using System.Collections.Generic;
using System.Linq;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.GroupParticipants
{
	internal sealed class GroupParticipantsDelta : IGroupParticipantsDelta
	{
		private readonly DisposalFlag disposalFlag = new DisposalFlag("Group Participants Delta");
		/// <summary>
		/// Pending delta flags per participant id; an empty map means nothing to flush.
		/// </summary>
		private readonly IDictionary<string, GroupParticipantDeltaFlags> nonFlushedGroupParticipantDeltaFlagsById;
		private readonly IGroupParticipantsModel groupParticipantsModel;

		public GroupParticipantsDelta(IGroupParticipantsModel groupParticipantsModel)
		{
			AssertionHelper.NotNull(groupParticipantsModel, "groupParticipantsModel");

			this.groupParticipantsModel = groupParticipantsModel;

			// Ids are compared ignoring case, so ids differing only in case share one entry.
			nonFlushedGroupParticipantDeltaFlagsById = new Dictionary<string, GroupParticipantDeltaFlags>(StringComparer.OrdinalIgnoreCase);

			this.groupParticipantsModel.GroupParticipantsChanged += OnGroupParticipantsChanged;
		}

		public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

		public void Dispose()
		{
			if (!disposalFlag.TrySet())
			{
				return;
			}

			groupParticipantsModel.GroupParticipantsChanged -= OnGroupParticipantsChanged;
		}

		public GroupParticipantsUpdate Flush()
		{
			disposalFlag.AssertNotDisposed("Cannot flush group participants delta as this instance has been disposed.");

			// Unlike an empty update object, null is returned when nothing is pending.
			if (!nonFlushedGroupParticipantDeltaFlagsById.Any())
			{
				Logger.Verbose("Flushing empty updates from group participants delta for group '{0}' as there are no non-flushed updates. There are '{1}' participants in total.",
					groupParticipantsModel.GroupId, groupParticipantsModel.ParticipantCount);
				return null;
			}

			var joinedOrLeftParticipantIds = new List<string>();
			var alteredParticipantUpdatesById = new Dictionary<string, IEnumerable<AbstractGroupParticipantUpdate>>();

			foreach (var groupParticipantIdAndDeltaFlagsUpdate in nonFlushedGroupParticipantDeltaFlagsById)
			{
				var participantId = groupParticipantIdAndDeltaFlagsUpdate.Key;
				var groupParticipantDeltaFlags = groupParticipantIdAndDeltaFlagsUpdate.Value;

				// Note that the participant may be removed from the participants model since flagging updates, in which case we just note that the participant has now left (which is true), even if they left and then rejoined again (the rejoin will be marked as a separate update)
				if (!groupParticipantsModel.ParticipantExists(participantId))
				{
					joinedOrLeftParticipantIds.Add(participantId);
					continue;
				}

				// A present participant whose flags hold only JoinedOrLeft gets an empty update
				// list, which still lists them in the update's updates map.
				var participantUpdates = new List<AbstractGroupParticipantUpdate>();

				if (groupParticipantDeltaFlags.HasFlag(GroupParticipantDeltaFlags.AliasChanged))
				{
					// The alias is read from the model now, so only its latest value is sent.
					participantUpdates.Add(new GroupParticipantAliasUpdate(groupParticipantsModel.GetAlias(participantId)));
				}

				alteredParticipantUpdatesById.Add(participantId, participantUpdates);
			}

			var groupParticipantsUpdate = new GroupParticipantsUpdate(alteredParticipantUpdatesById, joinedOrLeftParticipantIds);
			
			Logger.Verbose("Flushing participant update '{0}' from group participants delta for group '{1}' as there were '{2}' non-flushed updates. There are '{3}' participants in total.",
				groupParticipantsUpdate, groupParticipantsModel.GroupId, nonFlushedGroupParticipantDeltaFlagsById.Count, groupParticipantsModel.ParticipantCount);

			// Cleared after the update is built; the update can be passed back to Revert(update)
			// if sending fails.
			nonFlushedGroupParticipantDeltaFlagsById.Clear();

			return groupParticipantsUpdate;
		}

		public void Revert()
		{
			disposalFlag.AssertNotDisposed("Cannot revert group participants delta as this instance has been disposed.");

			// Clearing first means pending flags, including NeverFlushed marks, are discarded
			// before the rebuild.
			nonFlushedGroupParticipantDeltaFlagsById.Clear();

			// All local participants may have been changed, so just re-set the entire delta with the current group participants
			var participantIds = groupParticipantsModel.ParticipantIds;

			if (!participantIds.Any())
			{
				Logger.Verbose("Skipping reverting the entire participants delta for group '{0}' as there are no current participants. The delta has been cleared.",
					groupParticipantsModel.GroupId);
				// With no participants the map stays empty and no DeltaChanged is raised.
				return;
			}

			Logger.Verbose("Reverting entire participants delta for group '{0}' from '{1}' current participants.",
				groupParticipantsModel.GroupId, groupParticipantsModel.ParticipantCount);

			foreach (var participantId in participantIds)
			{
				// NeverFlushed is not set, so if one of these participants later leaves, the leave
				// is kept rather than the entry being dropped.
				var groupParticipantDeltaFlags = GroupParticipantDeltaFlags.JoinedOrLeft;

				// Set the property flags for which properties are persisted
				if (groupParticipantsModel.GetAlias(participantId) != null)
				{
					groupParticipantDeltaFlags |= GroupParticipantDeltaFlags.AliasChanged;
				}

				// The indexer overwrites, so a repeated id in the model's list keeps the last
				// computed flags.
				nonFlushedGroupParticipantDeltaFlagsById[participantId] = groupParticipantDeltaFlags;
			}

			EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(groupParticipantsModel.GroupId, null));
		}

		public void Revert(GroupParticipantsUpdate groupParticipantsUpdate)
		{
			AssertionHelper.NotNull(groupParticipantsUpdate, "groupParticipantsUpdate");

			disposalFlag.AssertNotDisposed("Cannot revert group participants update as this instance has been disposed.");

			var hasChanged = false;
			var previousSize = nonFlushedGroupParticipantDeltaFlagsById.Count;

			// Ids read back from the update's left list (the joined-or-left list Flush built) get
			// JoinedOrLeft again.
			foreach (var leftParticipant in groupParticipantsUpdate.LeftParticipants)
			{
				hasChanged |= ApplyGroupParticipantDeltaFlags(leftParticipant, GroupParticipantDeltaFlags.JoinedOrLeft);
			}

			foreach (var participantIdAndParticipantUpdates in groupParticipantsUpdate.ParticipantUpdatesById)
			{
				var participantId = participantIdAndParticipantUpdates.Key;
				var participantUpdates = participantIdAndParticipantUpdates.Value;
				var groupParticipantDeltaFlagsForUpdates = GroupParticipantDeltaFlags.JoinedOrLeft; // The update may not be indicative of joining or leaving, but we want to be conservative when reverting a delta as it only happens in failure cases

				foreach (var participantUpdate in participantUpdates)
				{
					if (participantUpdate is GroupParticipantAliasUpdate)
					{
						// Only alias updates add a flag; other update types leave just
						// JoinedOrLeft.
						groupParticipantDeltaFlagsForUpdates |= GroupParticipantDeltaFlags.AliasChanged;
					}
				}

				// hasChanged turns true only for ids not already pending, because
				// ApplyGroupParticipantDeltaFlags reports only new entries.
				hasChanged |= ApplyGroupParticipantDeltaFlags(participantId, groupParticipantDeltaFlagsForUpdates);
			}

			if (!hasChanged)
			{
				Logger.Verbose("Skipping declaring participants delta for group '{0}' as changed from reverting update '{1}' as no additions to the delta were made. There are '{2}' non-flushed participant updates and '{3}' total participants in the group.",
					groupParticipantsModel.GroupId, groupParticipantsUpdate, nonFlushedGroupParticipantDeltaFlagsById.Count, groupParticipantsModel.ParticipantCount);
				return;
			}

			Logger.Verbose("Declaring participants delta for group '{0}' as changed from reverting update '{1}' as the non-flushed participant updates have changed from '{2}' to '{3}'. There are '{4}' total participants in the group.",
				groupParticipantsModel.GroupId, groupParticipantsUpdate, previousSize, nonFlushedGroupParticipantDeltaFlagsById.Count, groupParticipantsModel.ParticipantCount);

			EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(groupParticipantsModel.GroupId, null));
		}

		private void OnGroupParticipantsChanged(object sender, GroupParticipantsChangedEventArgs groupParticipantsChangedEventArgs)
		{
			var newJoinedParticipantIds = groupParticipantsChangedEventArgs.JoinedParticipantIds;
			var newLeftParticipantIds = groupParticipantsChangedEventArgs.LeftParticipantIds;
			var newUpdatedParticipantPropertiesById = groupParticipantsChangedEventArgs.UpdatedParticipantPropertiesById;

			var previousSize = nonFlushedGroupParticipantDeltaFlagsById.Count;

			Logger.Verbose("Beginning handling notification of group participants change in group '{0}' with '{1}' added participants, '{2}' left participants and '{3}' participant property updates. There are currently '{4}' non-flushed participant updates in the delta.",
				groupParticipantsModel.GroupId, newJoinedParticipantIds.Count(), newLeftParticipantIds.Count(), newUpdatedParticipantPropertiesById.Count, previousSize);

			var hasChanged = false;

			// Leaves are handled before joins, so an id that both leaves and joins in one event
			// ends with a join entry.
			foreach (var leftParticipantId in newLeftParticipantIds)
			{
				// Example: a participant joins (entry JoinedOrLeft|NeverFlushed) and leaves before
				// any flush; the entry is removed and nothing is ever sent for them, and this
				// removal alone does not raise DeltaChanged.
				if (nonFlushedGroupParticipantDeltaFlagsById.ContainsKey(leftParticipantId) &&
					nonFlushedGroupParticipantDeltaFlagsById[leftParticipantId].HasFlag(GroupParticipantDeltaFlags.NeverFlushed))
				{
					// The left participant has never been flushed, so just remove them from the delta entirely
					nonFlushedGroupParticipantDeltaFlagsById.Remove(leftParticipantId);
					continue;
				}

				// The left participant has been flushed already, so we need to know that they have left
				hasChanged |= ApplyGroupParticipantDeltaFlags(leftParticipantId, GroupParticipantDeltaFlags.JoinedOrLeft);
			}

			foreach (var joinedParticipantId in newJoinedParticipantIds)
			{
				// An id already pending does not get NeverFlushed, so after leave-then-rejoin
				// without a flush a later leave is still reported; an entry that already has
				// NeverFlushed keeps it through the union.
				var groupParticipantDeltaFlags = GroupParticipantDeltaFlags.JoinedOrLeft;

				if (!nonFlushedGroupParticipantDeltaFlagsById.ContainsKey(joinedParticipantId))
				{
					// The joined participant has never yet been flushed
					groupParticipantDeltaFlags |= GroupParticipantDeltaFlags.NeverFlushed;
				}

				hasChanged |= ApplyGroupParticipantDeltaFlags(joinedParticipantId, groupParticipantDeltaFlags);
			}

			foreach (var updatedGroupParticipantProperties in newUpdatedParticipantPropertiesById)
			{
				var participantId = updatedGroupParticipantProperties.Key;
				var groupParticipantProperties = updatedGroupParticipantProperties.Value;

				// Only alias changes are tracked; other property flags in the event are ignored.
				if (groupParticipantProperties.HasFlag(GroupParticipantProperties.Alias))
				{
					hasChanged |= ApplyGroupParticipantDeltaFlags(participantId, GroupParticipantDeltaFlags.AliasChanged);
				}
			}

			// An event that only merges flags into existing entries or removes never-flushed
			// entries raises no DeltaChanged.
			if (!hasChanged)
			{
				Logger.Verbose("Skipping notifying of delta change in group '{0}' from processing '{1}' added participants, '{2}' left participants and '{3}' participant property updates as no additions to the delta were made. There are '{4}' non-flushed participant updates and '{5}' total participants in the group.",
					groupParticipantsModel.GroupId, newJoinedParticipantIds.Count(), newLeftParticipantIds.Count(), newUpdatedParticipantPropertiesById.Count, previousSize, groupParticipantsModel.ParticipantCount);
				return;
			}

			Logger.Verbose("Notifying of delta change in group '{0}' from processing '{1}' added participants, '{2}' left participants and '{3}' participant property updates as the non-flushed participant updates have changed from '{4}' to '{5}'. There are '{6}' total participants in the group.",
				groupParticipantsModel.GroupId, newJoinedParticipantIds.Count(), newLeftParticipantIds.Count(), newUpdatedParticipantPropertiesById.Count, previousSize, nonFlushedGroupParticipantDeltaFlagsById.Count, groupParticipantsModel.ParticipantCount);

			EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(groupParticipantsModel.GroupId, null));
		}

		/// <summary>
		/// Returns true only when the id gets a new entry; for an existing id the flags are merged
		/// by union and false is returned, e.g. JoinedOrLeft|NeverFlushed merged with AliasChanged
		/// becomes all three, with a false result.
		/// </summary>
		private bool ApplyGroupParticipantDeltaFlags(string participantId, GroupParticipantDeltaFlags groupParticipantDeltaFlags)
		{
			AssertionHelper.NotNull(participantId, "participantId");

			if (!nonFlushedGroupParticipantDeltaFlagsById.ContainsKey(participantId))
			{
				nonFlushedGroupParticipantDeltaFlagsById[participantId] = groupParticipantDeltaFlags;
				return true;
			}

			var groupParticipantDeltaFlagsUnion = nonFlushedGroupParticipantDeltaFlagsById[participantId] | groupParticipantDeltaFlags;

			nonFlushedGroupParticipantDeltaFlagsById[participantId] = groupParticipantDeltaFlagsUnion;

			return false;
		}
	}
}
