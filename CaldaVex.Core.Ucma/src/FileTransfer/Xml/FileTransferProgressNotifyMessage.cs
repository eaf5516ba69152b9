namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Provides a mechanism to send a file transfer progress notification message to the remote endpoint.
    /// </summary>
    public sealed class FileTransferProgressNotifyMessage : NotifyMessage
    {
    }
}
