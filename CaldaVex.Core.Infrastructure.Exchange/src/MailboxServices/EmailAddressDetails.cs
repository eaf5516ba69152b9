namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Holds a address and display name pair representing an email address.
    /// </summary>
    public sealed class EmailAddressDetails
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmailAddressDetails" /> class.
        /// </summary>
        /// <param name="address">The actual address of the email recipient.</param>
        /// <param name="displayName">The display name of the email recipient.</param>
        public EmailAddressDetails(string address, string displayName)
        {
            // The address must be non-empty, but the display name may be empty as long as it is
            // not null.
            AssertionHelper.NotNullOrEmpty(address, "address");
            AssertionHelper.NotNull(displayName, "displayName");
            this.Address = address;
            this.DisplayName = displayName;
        }

        /// <summary>
        /// Gets the the display name of the email recipient.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Gets the actual address of the email recipient.
        /// </summary>
        public string Address { get; }
    }
}
