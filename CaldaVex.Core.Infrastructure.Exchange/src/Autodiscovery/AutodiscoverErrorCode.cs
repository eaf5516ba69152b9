namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Defines the error codes of an Autodiscover response.
    /// </summary>
    public enum AutodiscoverErrorCode
    {
        /// <summary>
        /// The error code is not recognised.
        /// </summary>
        Unknown,

        /// <summary>
        /// No error occurred.
        /// </summary>
        NoError,

        /// <summary>
        /// The request should be sent again for another email address.
        /// </summary>
        RedirectAddress,

        /// <summary>
        /// The request should be sent again to another URL.
        /// </summary>
        RedirectUrl,

        /// <summary>
        /// The user is not valid.
        /// </summary>
        InvalidUser,

        /// <summary>
        /// The request is not valid.
        /// </summary>
        InvalidRequest,

        /// <summary>
        /// A requested setting is not valid.
        /// </summary>
        InvalidSetting,

        /// <summary>
        /// A requested setting is not available.
        /// </summary>
        SettingIsNotAvailable,

        /// <summary>
        /// The server is busy.
        /// </summary>
        ServerBusy,

        /// <summary>
        /// The domain is not valid.
        /// </summary>
        InvalidDomain,

        /// <summary>
        /// The organization is not federated.
        /// </summary>
        NotFederated,

        /// <summary>
        /// An internal server error occurred.
        /// </summary>
        InternalServerError
    }
}
