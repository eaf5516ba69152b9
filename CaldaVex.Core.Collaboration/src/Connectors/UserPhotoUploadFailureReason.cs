namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible reasons for a user photo upload failure.
    /// </summary>
    public enum UserPhotoUploadFailureReason
    {
        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     Infrastructure error.
        /// </summary>
        Infrastructure = 1,

        /// <summary>
        ///     The user is not authorized.
        /// </summary>
        Unauthorized = 2,

        /// <summary>
        ///     The request is invalid.
        /// </summary>
        InvalidRequest = 3,

        /// <summary>
        ///     The file format is invalid.
        /// </summary>
        InvalidFileFormat = 4,

        /// <summary>
        ///     The photo is too large.
        /// </summary>
        TooLarge = 5,

        /// <summary>
        ///     The photo is too small.
        /// </summary>
        TooSmall = 6,

        /// <summary>
        ///     The content is not an image.
        /// </summary>
        NotAnImage = 7,

        /// <summary>
        ///     The user has no mailbox.
        /// </summary>
        NoMailbox = 8,

        /// <summary>
        ///     The upload was throttled.
        /// </summary>
        Throttled = 9,

        /// <summary>
        ///     Publication of the photo failed.
        /// </summary>
        PublicationFailure = 10
    }
}
