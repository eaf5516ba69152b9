namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Defines the reasons why an Autodiscover request failed.
    /// </summary>
    public enum AutodiscoverFailureReason
    {
        /// <summary>
        /// The reason is not known.
        /// </summary>
        Unknown,

        /// <summary>
        /// An infrastructure failure, such as a redirect without a location.
        /// </summary>
        Infrastructure,

        /// <summary>
        /// The service could not be reached.
        /// </summary>
        ConnectionFailed,

        /// <summary>
        /// The request failed.
        /// </summary>
        RequestFailed,

        /// <summary>
        /// The service refused access.
        /// </summary>
        AccessDenied,

        /// <summary>
        /// The service answered with an error status code.
        /// </summary>
        Service,

        /// <summary>
        /// The service answered with an unexpected status code.
        /// </summary>
        InvalidHttpStatusCodeResponse,

        /// <summary>
        /// The response could not be read.
        /// </summary>
        Serialization,

        /// <summary>
        /// The user is not valid.
        /// </summary>
        UserInvalid,

        /// <summary>
        /// The service answered with an error code.
        /// </summary>
        FailedResponse,

        /// <summary>
        /// The service answered with an error response.
        /// </summary>
        ErrorResponse
    }
}
