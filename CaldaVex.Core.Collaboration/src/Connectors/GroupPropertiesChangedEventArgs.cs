using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents the event args for when group metadata is updated.
	/// </summary>
	public sealed class GroupPropertiesChangedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupPropertiesChangedEventArgs"/> class.
		/// </summary>
		/// <param name="groupId">The group identifier for the group to which the metadata event refers to.</param>
		/// <param name="metadata">An enumeration of metadata describing properties of the group.</param>
		public GroupPropertiesChangedEventArgs(string groupId, IEnumerable<IGroupMetadata> metadata) {
			// Both arguments are null-checked. An empty metadata sequence is allowed and means
			// nothing changed.
			AssertionHelper.NotNull(groupId, nameof(groupId));
			AssertionHelper.NotNull(metadata, nameof(metadata));

			GroupId = groupId;
			// The reference is kept as given and is not copied.
			Metadata = metadata;
		}

		/// <summary>
		/// Gets the group identifier.
		/// </summary>
		public string GroupId { get; }

		/// <summary>
		/// Gets the metadata.
		/// </summary>
		public IEnumerable<IGroupMetadata> Metadata { get; }
	}
}
