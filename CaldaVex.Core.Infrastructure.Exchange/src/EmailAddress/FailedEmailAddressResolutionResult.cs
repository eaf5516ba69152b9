namespace CaldaVex.Core.Infrastructure.Exchange.EmailAddress
{
    /// <summary>
    /// The result of a failed email address resolution; it carries the reason of the failure.
    /// </summary>
    public sealed class FailedEmailAddressResolutionResult : IEmailAddressResolutionResult
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="FailedEmailAddressResolutionResult"/> class.
        /// </summary>
        /// <param name="failureReason">The reason why the email address could not be resolved.</param>
        public FailedEmailAddressResolutionResult(EmailAddressResolutionFailureReason failureReason)
        {
            this.FailureReason = failureReason;
        }

        /// <summary>
        /// Gets the reason why the email address could not be resolved.
        /// </summary>
        public EmailAddressResolutionFailureReason FailureReason { get; }

        public override string ToString()
        {
            return $"[Failed Email Address Resolution Result: Failure Reason='{this.FailureReason}']";
        }
    }
}
