namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// A response of the Autodiscover service after conversion from its raw data.
    /// </summary>
    public interface IAutodiscoverResponse
    {

    }
}
