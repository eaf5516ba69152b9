namespace CaldaVex.Core.Infrastructure.Exchange.EmailAddress
{
    /// <summary>
    /// Defines the reasons why an email address could not be resolved.
    /// </summary>
    public enum EmailAddressResolutionFailureReason
    {
        /// <summary>
        /// An unexpected error occurred.
        /// </summary>
        UnknownError,

        /// <summary>
        /// The directory holds no email address for the user.
        /// </summary>
        NoEmailAddressMetadataFound,

        /// <summary>
        /// The user does not exist.
        /// </summary>
        UserNotExist,

        /// <summary>
        /// An infrastructure failure prevented the resolution.
        /// </summary>
        Infrastructure
    }
}
