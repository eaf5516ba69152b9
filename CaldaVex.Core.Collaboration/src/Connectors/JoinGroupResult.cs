using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// 	Represents a <see cref="GroupJoinedEventArgs" /> as the result of an explicit request to join a group
	/// </summary>
	public sealed class JoinGroupResult {
		/// <summary>
		/// 	Initializes a new instance of the <see cref="JoinGroupResult" /> class.
		/// </summary>
		/// <param name="groupParticipants">The group participants.</param>
		/// <param name="metadata">The group metadata.</param>
		/// <param name="groupAliasesDiscoveryTask">The group aliases discovery task.</param>
		public JoinGroupResult(IEnumerable<GroupParticipant> groupParticipants, IEnumerable<IGroupMetadata> metadata, Task<GroupAliasesDiscoveryResult> groupAliasesDiscoveryTask) {
			// The aliases task is not checked, and null means that alias discovery is disabled, as
			// ToString reports.
			AssertionHelper.NotNull(groupParticipants, nameof(groupParticipants));
			AssertionHelper.NotNull(metadata, nameof(metadata));

			GroupParticipants = groupParticipants;
			Metadata = metadata;
			// The caller owns this task. It may still be running when the result is handed out.
			GroupAliasesDiscoveryTask = groupAliasesDiscoveryTask;
		}

		/// <summary>
		/// 	Gets the group participants.
		/// </summary>
		public IEnumerable<GroupParticipant> GroupParticipants { get; }

		/// <summary>
		/// 	Gets the group metadata.
		/// </summary>
		public IEnumerable<IGroupMetadata> Metadata { get; }

		/// <summary>
		/// Gets the group aliases discovery task.
		/// </summary>
		/// <value>
		/// The group aliases discovery task.
		/// </value>
		public Task<GroupAliasesDiscoveryResult> GroupAliasesDiscoveryTask { get; }

		/// <summary>
		/// 	Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// 	A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString() {
			return string.Format("[Join Group Result: Participants='{0}', Metadata='{1}', Group Aliases='{2}']",
				GroupParticipants.Count(),
				Metadata.Any() ? string.Join(", ", Metadata) : "<none>", GroupAliasesDiscoveryTask != null ? "<enabled>" : "<disabled>");
		}
	}
}
