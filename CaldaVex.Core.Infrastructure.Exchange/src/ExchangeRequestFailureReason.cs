namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Defines the reasons why a request to Exchange failed.
    /// </summary>
    public enum ExchangeRequestFailureReason
    {
        /// <summary>
        /// The reason is not known.
        /// </summary>
        Unknown,

        /// <summary>
        /// An infrastructure failure, such as a connection or service failure.
        /// </summary>
        Infrastructure,

        /// <summary>
        /// The request could not be authenticated.
        /// </summary>
        Authentication,

        /// <summary>
        /// The credentials were refused.
        /// </summary>
        Credentials,

        /// <summary>
        /// The service is unavailable or busy.
        /// </summary>
        Unavailable,

        /// <summary>
        /// The request was not valid.
        /// </summary>
        InvalidRequest,

        /// <summary>
        /// The response could not be interpreted.
        /// </summary>
        InvalidResponse,

        /// <summary>
        /// The request failed with an error.
        /// </summary>
        RequestError,

        /// <summary>
        /// The service answered with an error response.
        /// </summary>
        Response,

        /// <summary>
        /// The mailbox was not found.
        /// </summary>
        MailboxNotFound,

        /// <summary>
        /// The folder already exists.
        /// </summary>
        FolderExists,

        /// <summary>
        /// The folder was not found.
        /// </summary>
        FolderNotFound,

        /// <summary>
        /// The folder is not known to this instance.
        /// </summary>
        FolderNotKnown,

        /// <summary>
        /// The item was not found.
        /// </summary>
        ItemNotFound,

        /// <summary>
        /// The file is not an image.
        /// </summary>
        FileNotAnImage,

        /// <summary>
        /// The file type is not supported.
        /// </summary>
        FileTypeNotSupported,

        /// <summary>
        /// The file is larger than allowed.
        /// </summary>
        FileSizeExceeded,

        /// <summary>
        /// The file is smaller than allowed.
        /// </summary>
        BelowMinimumFileSize,

        // The user photo client names the failures of setting a photo by the names below; the user photo transfer
        // manager reads them by the names above: each is the same reason.

        /// <summary>
        /// The user has no mailbox (<see cref="MailboxNotFound"/>).
        /// </summary>
        NoMailbox = MailboxNotFound,

        /// <summary>
        /// The photo content is not in a valid format (<see cref="FileTypeNotSupported"/>).
        /// </summary>
        InvalidPhotoContentFormat = FileTypeNotSupported,

        /// <summary>
        /// The user photo is not an image (<see cref="FileNotAnImage"/>).
        /// </summary>
        UserPhotoNotAnImage = FileNotAnImage,

        /// <summary>
        /// The user photo is too large (<see cref="FileSizeExceeded"/>).
        /// </summary>
        UserPhotoTooLarge = FileSizeExceeded,

        /// <summary>
        /// The user photo is too small (<see cref="BelowMinimumFileSize"/>).
        /// </summary>
        UserPhotoTooSmall = BelowMinimumFileSize
    }
}
