using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Information about the group has been marked as read on a different device. This group
	/// might have new content.
	/// </summary>
	public sealed class GroupMarkedAsReadEventArgs : EventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupMarkedAsReadEventArgs"/> class.
		/// </summary>
		/// <param name="group">The group.</param>
		public GroupMarkedAsReadEventArgs(IGroupPreference group) {
			// A non-null group preference is required.
			AssertionHelper.NotNull(group, nameof(group));
			GroupMarkedAsRead = group;
			}

		/// <summary>
		/// Gets the group marked as <see cref="IPeopleListPreference.MarkAsRead" />
		/// </summary>
		public IGroupPreference GroupMarkedAsRead { get; }
	}
}
