namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V2
{
	/// <summary>
	/// Provides a repository DTO of a single custom group within the Dock 3.0.
	/// </summary>
	internal sealed class V2DesktopGroup
	{
		/// <summary>
		/// Initializes a new, empty <see cref="V2DesktopGroup" />.
		/// </summary>
		public V2DesktopGroup()
		{
		}

		/// <summary>
		/// Initializes a new <see cref="V2DesktopGroup" /> with the specified parameters.
		/// </summary>
		/// <param name="groupId">The group id.</param>
		/// <param name="groupName">The group name.</param>
		public V2DesktopGroup(string groupId, string groupName)
		{
			// Values are stored as given, with no null check, so an empty group id or name passes
			// through unchanged.
			this.GroupId = groupId;
			this.GroupName = groupName;
		}

		/// <summary>
		/// Gets the id of this group.
		/// </summary>
		public string GroupId { get; set; }

		/// <summary>
		/// Gets the name of this group.
		/// </summary>
		public string GroupName { get; set; }
	}
}
