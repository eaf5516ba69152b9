/*
 * Lifecycle states of the group chat session service, ending in Disposed.
 */
namespace CaldaVex.Core.Ucma.Session
{
    internal enum GroupChatSessionServiceState
    {
        Idle,
        Initializing,
        Established,
        Terminating,
        Terminated,
        Disposed
    }
}
