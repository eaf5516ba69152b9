namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// The result of autodiscovery for one email address.
    /// </summary>
    internal interface IEmailAddressAutodiscoveryResult
    {

    }
}
