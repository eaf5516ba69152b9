using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents a group added event. This event is only fired by multiple devices where a group is either
	/// added on one device, and the other devices are notified of this event.
	/// </summary>
	public sealed class GroupAddedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupAddedEventArgs"/> class.
		/// </summary>
		/// <param name="group">The group.</param>
		public GroupAddedEventArgs(IGroupPreference group) {
			// A non-null group is required.
			AssertionHelper.NotNull(group, nameof(group));

			AddedGroup = group;
		}

		/// <summary>
		/// Gets the added <see cref="IGroupPreference" />
		/// </summary>
		public IGroupPreference AddedGroup { get; }
	}
}
