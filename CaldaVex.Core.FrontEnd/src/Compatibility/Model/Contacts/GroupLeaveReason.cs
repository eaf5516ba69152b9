namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    /// Represents the reason for a user leaving a group.
    /// </summary>
    public enum GroupLeaveReason
    {
        /// <summary>
        /// Zero, the default value, is User.
        /// </summary>
        User = 0,
        Kicked = 1,
        Quit = 2,
    }
}
