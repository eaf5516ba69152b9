namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// The result of autodiscovery against one candidate Autodiscover URL.
    /// </summary>
    internal interface IAutodiscoverUrlAutodiscoveryResult
    {

    }
}
