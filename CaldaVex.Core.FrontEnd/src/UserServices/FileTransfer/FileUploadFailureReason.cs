namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
    /// <summary>
    /// Describes why a file upload failed.
    public enum FileUploadFailureReason
    {
        /// <summary>
        /// The reason is not known.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The file's name or chat ID is invalid.
        /// </summary>
        InvalidFileNameOrChatId = 1,

        /// <summary>
        /// The URL to download the metadata is not available.
        /// </summary>
        MetadataNotAvailable = 2,

        /// <summary>
        /// An error occurred querying the underlying infrastructure.
        /// </summary>
        Infrastructure = 3,

        /// <summary>
        /// The request is been throttled.
        /// </summary>
        Throttled = 4,
    }
}
