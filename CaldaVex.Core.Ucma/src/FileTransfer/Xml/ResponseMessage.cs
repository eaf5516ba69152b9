namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Provides a response message class which indicates whether a file transfer operation (such as a publish or download) was succesful or not.
    /// </summary>
    public sealed class ResponseMessage : AbstractMessage
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="ResponseMessage"/>
        /// class with the provided file transfer status and reason of failure.
        /// </summary>
        /// <param name="status">
        /// The file transfer status.
        /// </param>
        /// <param name="reason">
        /// The reason for the failure.
        /// </param>
        public ResponseMessage(FileTransferStatus status, string reason)
        {
            // The status is not checked against the reason; reason can be null, since the response
            // attribute is optional.
            Status = status;
            // Reason is null when the response carried no reason attribute.
            Reason = reason;
        }

        /// <summary>
        /// Gets the file transfer status.
        /// </summary>
        public FileTransferStatus Status { get; }

        /// <summary>
        /// Gets the reason for the failure.
        /// </summary>
        public string Reason { get; }
    }
}
