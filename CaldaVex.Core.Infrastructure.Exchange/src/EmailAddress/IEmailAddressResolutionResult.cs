namespace CaldaVex.Core.Infrastructure.Exchange.EmailAddress
{
    /// <summary>
    /// The result of resolving the email address of a user; either a <see cref="SuccessfulEmailAddressResolutionResult"/> or a <see cref="FailedEmailAddressResolutionResult"/>.
    /// </summary>
    public interface IEmailAddressResolutionResult
    {

    }
}
