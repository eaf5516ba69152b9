namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Defines the reasons why no Exchange services URL could be discovered for an email address.
    /// </summary>
    public enum AutodiscoverUrlProviderFailureReason
    {
        /// <summary>
        /// The user does not exist.
        /// </summary>
        UserNotExists,

        /// <summary>
        /// Too many redirects were received.
        /// </summary>
        RedirectsExceeded,

        /// <summary>
        /// Every candidate Autodiscover URL was tried without success.
        /// </summary>
        CandidateUrlsExhausted,

        /// <summary>
        /// An infrastructure or service failure occurred.
        /// </summary>
        Infrastructure
    }
}
