using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Holds a redirect to another email address. A target is required, so an empty RedirectTarget
    /// from the server throws here.
    /// </summary>
    internal sealed class EmailAddressRedirectUserSettingsResult : IUserSettingsResult
    {
        public EmailAddressRedirectUserSettingsResult(AutodiscoverErrorCode errorCode, string errorMessage, string redirectTarget)
        {
            AssertionHelper.NotNullOrEmpty(redirectTarget, nameof(redirectTarget));

            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
            this.RedirectTarget = redirectTarget;
        }

        public AutodiscoverErrorCode ErrorCode { get; }

        public string ErrorMessage { get; }

        public string RedirectTarget { get; }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents the current object.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> describing the error code, error message and
        /// redirect target.
        /// </returns>
        public override string ToString()
        {
            return $"[Email Address Redirect User Settings Result: Error Code='{this.ErrorCode}', Error Message='{this.ErrorMessage}', Redirect Target='{this.RedirectTarget}']";
        }
    }
}
