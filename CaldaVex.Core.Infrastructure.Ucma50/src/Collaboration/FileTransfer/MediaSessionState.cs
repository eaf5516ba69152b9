/*
 * States of a media session, from Initial through Negotiating, Early and Confirmed to Terminated.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal enum MediaSessionState
    {
        Initial,
        Negotiating,
        Early,
        Confirmed,
        Terminated,
    }
}
