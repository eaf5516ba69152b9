using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
	/// <summary>
	/// Event args for when a group is added.
	/// </summary>
	internal sealed class GroupAddedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs.
		/// All arguments must not be <c>null</c>.
		/// </summary>
		/// <param name="groupId">
		/// The ID of the added group.
		/// </param>
		/// <param name="groupName">
		/// The name of the added group.
		/// </param>
		public GroupAddedEventArgs(string groupId, string groupName)
		{
			// Both values are checked here, so handlers can read GroupId and GroupName without
			// null checks.
			AssertionHelper.NotNull(groupId, nameof(groupId));
			AssertionHelper.NotNull(groupName, nameof(groupName));

			GroupId = groupId;
			GroupName = groupName;
		}

		/// <summary>
		/// Gets the ID of the added group.
		/// </summary>
		public string GroupId { get; }

		/// <summary>
		/// Gets the name of the added group.
		/// </summary>
		public string GroupName { get; }
	}
}
