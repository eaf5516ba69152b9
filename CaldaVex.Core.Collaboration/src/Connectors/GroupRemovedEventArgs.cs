using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Preferences;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents a Group removed event. This event is only fired by multiple devices where a Group is either
	/// removed on one device, and the other devices are notified of this event.
	/// </summary>
	public sealed class GroupRemovedEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupRemovedEventArgs"/> class.
		/// </summary>
		/// <param name="group">The Group.</param>
		public GroupRemovedEventArgs(IGroupPreference group) {
			// A non-null group is required.
			AssertionHelper.NotNull(group, nameof(group));

			RemovedGroup = group;
		}

		/// <summary>
		/// Gets the removed <see cref="IGroupPreference" />
		/// </summary>
		public IGroupPreference RemovedGroup { get; }
	}
}
