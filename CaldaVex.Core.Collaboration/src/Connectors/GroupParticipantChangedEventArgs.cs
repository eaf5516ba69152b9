using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents a GroupParticipant being added or removed from a group.
	/// </summary>
	public sealed class GroupParticipantChangedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupParticipantChangedEventArgs"/> class.
		/// </summary>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="isActive">if set to <c>true</c> [is active].</param>
		/// <param name="participant">The participant.</param>
		public GroupParticipantChangedEventArgs(string groupId, bool isActive, GroupParticipant participant) {
			// The participant and group ID are required. IsActive distinguishes joining or active
			// from leaving.
			AssertionHelper.NotNull(groupId, nameof(groupId));
			AssertionHelper.NotNull(participant, nameof(participant));
	
			GroupId = groupId;
			// A single args type covers both addition and removal, so handlers must branch on this
			// flag.
			IsActive = isActive;
			Participant = participant;
		}

		/// <summary>
		/// Gets the group identifier.
		/// </summary>
		public string GroupId { get; }

		/// <summary>
		/// Gets a value indicating whether this participant is online and active.
		/// </summary>
		/// <value><c>true</c> if this participant is active; otherwise, <c>false</c>.</value>
		public bool IsActive { get; }

		/// <summary>
		/// Gets the participant who is joining or leaving.
		/// </summary>
		public GroupParticipant Participant { get; }
	}
}
