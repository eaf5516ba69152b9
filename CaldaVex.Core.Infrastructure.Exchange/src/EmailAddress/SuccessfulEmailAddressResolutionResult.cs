using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Infrastructure.Exchange.EmailAddress
{
    /// <summary>
    /// The result of a successful email address resolution; it carries the resolved address.
    /// </summary>
    public sealed class SuccessfulEmailAddressResolutionResult : IEmailAddressResolutionResult
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="SuccessfulEmailAddressResolutionResult"/> class.
        /// </summary>
        /// <param name="emailAddress">The resolved email address.</param>
        public SuccessfulEmailAddressResolutionResult(string emailAddress)
        {
            AssertionHelper.NotNullOrEmpty(emailAddress, nameof(emailAddress));

            this.EmailAddress = emailAddress;
        }

        /// <summary>
        /// Gets the resolved email address.
        /// </summary>
        public string EmailAddress { get; }

        public override string ToString()
        {
            return $"[Successful Email Address Resolution Result: Email Address='{this.EmailAddress}']";
        }
    }
}
