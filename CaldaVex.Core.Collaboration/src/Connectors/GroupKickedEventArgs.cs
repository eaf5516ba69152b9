/*
 * Event data carrying only a group identifier, which the constructor asserts is not null.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors {

	public sealed class GroupKickedEventArgs : EventArgs {
		public GroupKickedEventArgs(string groupId) {
			AssertionHelper.NotNull(groupId, nameof(groupId));

			GroupId = groupId;
		}

		public string GroupId { get; }
	}
}
