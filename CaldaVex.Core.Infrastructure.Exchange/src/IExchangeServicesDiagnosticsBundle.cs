namespace CaldaVex.Core.Infrastructure.Exchange
{
    /// <summary>
    /// Holds the diagnostic actions recorded while provisioning Exchange services; its string form lists them.
    /// </summary>
    public interface IExchangeServicesDiagnosticsBundle
    {

    }
}
