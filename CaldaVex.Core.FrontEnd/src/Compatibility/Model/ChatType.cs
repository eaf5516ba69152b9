namespace CaldaVex.Core.FrontEnd.Compatibility.Model
{
    /// <summary>
    /// Represents the type of a chat.
    /// </summary>
    public enum ChatType
    {
        /// <summary>
        /// Zero, the default value, is a private chat.
        /// </summary>
        Private = 0,
        Group = 1,
        Multiparty = 2,
    }
}
