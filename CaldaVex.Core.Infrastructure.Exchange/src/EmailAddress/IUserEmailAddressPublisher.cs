namespace CaldaVex.Core.Infrastructure.Exchange.EmailAddress
{
    /// <summary>
    /// Receives the outcome of resolving a user's email address.
    /// </summary>
    public interface IUserEmailAddressPublisher
    {
        /// <summary>
        /// Sets the result of resolving the email address.
        /// </summary>
        IEmailAddressResolutionResult EmailAddress { set; }
    }
}
