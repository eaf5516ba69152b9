namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    ///  Contains the details of a user in a group chat
    /// </summary>
    public class GroupUserDetails
    {
        public GroupUserDetails()
        {
        }

        public GroupUserDetails(string userId, string userName, string displayName) : this()
        {
            UserId = userId;
            UserName = userName;
            DisplayName = displayName;
        }

        /// <summary>
        /// Gets or sets the display name of the user.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the Id of the user.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the username of the user.
        /// </summary>
        public string UserName { get; set; }
    }
}
