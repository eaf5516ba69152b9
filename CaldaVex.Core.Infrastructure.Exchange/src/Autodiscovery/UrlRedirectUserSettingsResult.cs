using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Holds a redirect to another discovery URL, taken either from a Location header or from the
    /// reply body. A non-empty target is required.
    /// </summary>
    internal sealed class UrlRedirectUserSettingsResult : IUserSettingsResult
    {
        public UrlRedirectUserSettingsResult(AutodiscoverErrorCode errorCode, string errorMessage, string redirectTarget)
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
            return $"[URL Redirect User Settings Result: ErrorCode='{this.ErrorCode}', ErrorMessage='{this.ErrorMessage}', RedirectTarget='{this.RedirectTarget}']";
        }
    }
}
