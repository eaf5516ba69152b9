/*
 * Reasons a connection to the pool can fail, with Unknown fixed at 0 so it is the default.
 */
namespace CaldaVex.Core.FrontEnd.UserServices
{
    public enum PoolConnectionFailureReason
    {
        Unknown = 0,
        InfrastructureInstallationRequired,
        InfrastructureUpdateRequired,
        ConfigurationInvalid,
        InfrastructureUnreachable,
        InitialConnectionFailed
    }
}
