/*
 * Session lifecycle states, running from Idle through Connecting and Disconnecting to
 * Disconnected.
 */
namespace CaldaVex.Core.Ucma.Session
{
    internal enum UcmaConnectorSessionState
    {
        Idle,
        Connecting,
        Connected,
        Disconnecting,
        Disconnected
    }
}
