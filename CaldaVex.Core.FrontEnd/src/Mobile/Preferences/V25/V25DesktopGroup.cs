namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
    /// <summary>
    /// DTO object for storing information about a desktop group.
    /// </summary>
    public sealed class V25DesktopGroup
    {
        /// <summary>
        /// Both values are stored unchecked and may be null.
        /// </summary>
        public V25DesktopGroup(string groupId, string groupName)
        {
            GroupId = groupId;
            GroupName = groupName;
        }

        /// <summary>
        /// Gets the group id.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        /// Gets the contacts group name.
        /// </summary>
        public string GroupName { get; }
    }
}
