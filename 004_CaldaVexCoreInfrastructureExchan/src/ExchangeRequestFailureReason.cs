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
        /// The user has no mailbox.
        /// </summary>
        NoMailbox,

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
        /// The photo content is not in a valid format.
        /// </summary>
        InvalidPhotoContentFormat,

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

        /// <summary>
        /// The user photo is not an image.
        /// </summary>
        UserPhotoNotAnImage,

        /// <summary>
        /// The user photo is too large.
        /// </summary>
        UserPhotoTooLarge,

        /// <summary>
        /// The user photo is too small.
        /// </summary>
        UserPhotoTooSmall
    }
}
