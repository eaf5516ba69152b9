/*
 * Tracks ICE connectivity checks: not started, preliminary, started, or finished.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal enum IceConnectivityCheckStatus
    {
        NotStarted,
        StartedPreliminary,
        Started,
        Finished
    }

}
