namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts
{
    /// <summary>
    /// Represents a group mode value.
    /// </summary>
    public enum GroupModeValue
    {
        /// <summary>
        /// Each even value sets a mode and the odd value after it unsets that mode.
        /// </summary>
        SetExternal = 0,
        UnsetExternal = 1,
        SetAuditorium = 2,
        UnsetAuditorium = 3,
    }
}
