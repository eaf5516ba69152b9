namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible reasons for a user photo download failure.
    /// </summary>
    public enum UserPhotoDownloadFailureReason
    {
        /// <summary>
        ///     The photo URL is invalid.
        /// </summary>
        InvalidPhotoUrl,

        /// <summary>
        ///     The connection failed.
        /// </summary>
        ConnectionFailure,

        /// <summary>
        ///     The file was not found.
        /// </summary>
        FileNotFound,

        /// <summary>
        ///     Access was denied.
        /// </summary>
        AccessDenied,

        /// <summary>
        ///     The response is invalid.
        /// </summary>
        InvalidResponse,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown
    }
}
