using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Groups
{
	/// <summary>
	/// Event args for when a group is removed.
	/// </summary>
	internal sealed class GroupRemovedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructs.
		/// The argument must not be <c>null</c>.
		/// </summary>
		/// <param name="groupId">
		/// The ID of the removed group.
		/// </param>
		public GroupRemovedEventArgs(string groupId)
		{
			// The ID is checked here, so handlers can use GroupId as a key without a null check.
			AssertionHelper.NotNull(groupId, nameof(groupId));

			GroupId = groupId;
		}

		/// <summary>
		/// Gets the ID of the removed group.
		/// </summary>
		public string GroupId { get; }
	}
}
