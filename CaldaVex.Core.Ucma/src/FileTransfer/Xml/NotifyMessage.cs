namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Provides a base implementation for a file transfer notification message.
    /// </summary>
    public class NotifyMessage : AbstractMessage
    {
    }
}
