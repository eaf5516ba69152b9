namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Defines the reasons why Exchange services could not be provisioned for a user.
    /// </summary>
    public enum ExchangeServicesProvisionFailureReason
    {
        /// <summary>
        /// The reason is not known.
        /// </summary>
        Unknown,

        /// <summary>
        /// The user does not exist or has no mailbox.
        /// </summary>
        UserNotExist,

        /// <summary>
        /// An infrastructure or service failure prevented provisioning.
        /// </summary>
        Infrastructure
    }
}
