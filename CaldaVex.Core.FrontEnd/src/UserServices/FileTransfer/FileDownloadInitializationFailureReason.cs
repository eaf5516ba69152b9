namespace CaldaVex.Core.FrontEnd.UserServices.FileTransfer
{
    /// <summary>
    /// Notifies when a download initialization fails.
    public enum FileDownloadInitializationFailureReason
    {
        /// <summary>
        /// The reason is not known or something unexpected happened.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The file handle is not valid or it is not supported.
        /// </summary>
        InvalidToken = 1,

        /// <summary>
        /// A mandatory token parameter is missing or has an invalid value.
        /// </summary>
        InvalidTokenParameters = 2,

        /// <summary>
        /// The file is not found.
        /// </summary>
        FileNotFound = 3,

        /// <summary>
        /// The URL to download the metadata is not available.
        /// </summary>
        MetadataNotAvailable = 4,

        /// <summary>
        /// An error occurred querying the underlying infrastructure.
        /// </summary>
        Infrastructure = 5,

        /// <summary>
        /// The request is been throttled.
        /// </summary>
        Throttled = 6,
    }
}
