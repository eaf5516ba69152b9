namespace CaldaVex.Core.FrontEnd.Compatibility.Model
{
    /// <summary>
    /// Represents a composing state within a chat.
    /// </summary>
    public enum ComposingState
    {
        /// <summary>
        /// Zero, the default value, is Idle.
        /// </summary>
        Idle = 0,
        Typing = 1,
    }
}
