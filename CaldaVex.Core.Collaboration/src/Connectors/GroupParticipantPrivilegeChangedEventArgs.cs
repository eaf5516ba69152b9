using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// 	Represents a role change for a given <see cref="GroupParticipant" />.
	/// </summary>
	public sealed class GroupParticipantPrivilegeChangedEventArgs : EventArgs {
		/// <summary>
		/// 	Initializes a new instance of the <see cref="GroupParticipantPrivilegeChangedEventArgs" /> class.
		/// </summary>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="groupParticipant">The group participant.</param>

		public GroupParticipantPrivilegeChangedEventArgs(string groupId, GroupParticipant groupParticipant) {
			// Both arguments must be non-null. The participant carries the privilege after the
			// change.
			AssertionHelper.NotNull(groupId, nameof(groupId));
			AssertionHelper.NotNull(groupParticipant, nameof(groupParticipant));

			GroupId = groupId;
			Participant = groupParticipant;
		}

		/// <summary>
		/// 	Gets the group identifier.
		/// </summary>
		public string GroupId { get; }

		/// <summary>
		/// 	Gets the participant.
		/// </summary>
		public GroupParticipant Participant { get; }
	}
}
