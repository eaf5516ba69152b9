using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
	/// <summary>
	/// Event args for when a group's properties have changed.
	/// </summary>
	internal sealed class GroupPropertiesChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs.
		/// </summary>
		/// <param name="groupProperties">
		/// The group properties that have changed.
		/// </param>
		public GroupPropertiesChangedEventArgs(GroupProperties groupProperties)
		{
			// No null check here, unlike the other event args, so GroupProperties may be null and
			// handlers should allow for that.
			GroupProperties = groupProperties;
		}

		/// <summary>
		/// Gets the group properties that have changed.
		/// </summary>
		public GroupProperties GroupProperties { get; }
	}
}
