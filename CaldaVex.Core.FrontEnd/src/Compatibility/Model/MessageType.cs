namespace CaldaVex.Core.FrontEnd.Compatibility.Model
{
    /// <summary>
    /// Specifies the chat messaging routing behaviour of a message.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Zero, the default value, is an ordinary Message.
        /// </summary>
        Message = 0,
        Alert = 1,
    }
}
