namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Holds an error reply. RedirectTarget is null unless the three-argument constructor is used.
    /// </summary>
    internal sealed class FailedAutodiscoverResponse : IAutodiscoverResponse
    {
        public FailedAutodiscoverResponse(AutodiscoverErrorCode errorCode, string errorMessage)
        {
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
        }

        public FailedAutodiscoverResponse(AutodiscoverErrorCode errorCode, string errorMessage, string redirectTarget)
            : this(errorCode, errorMessage)
        {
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
            return $"[Failed Autodiscover Response: Error Code='{this.ErrorCode}', Error Message='{this.ErrorMessage}', Redirect Target='{this.RedirectTarget}']";
        }
    }
}
