/*
 * Kinds of media session notifications, covering media creation and disposal, negotiation,
 * termination and connectivity.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal enum MediaSessionNotificationType
    {
        /// <summary>
        /// This is the first member, so it has value zero and is the default.
        /// </summary>
        BeforeDisposeMedia,
        InstantiateMedia,
        DisposeMedia,
        NegotiationComplete,
        RenegotiationRequired,
        TerminateSession,
        MediaReceivedFromPeer,
        MediaConnectivityEstablished,
        TcpLosslessModeConnected
    }
}
