/*
 * Lists the lifecycle states of a relaying audio call, from Idle through Ended and Disposed.
 */
namespace CaldaVex.Core.Ucma.Conversations
{
    internal enum RelayingAudioCallState
    {
        Idle = 0,
        Incoming = 1,
        Accepting = 2,
        Starting = 3,
        Renegotiating = 4,
        Established = 5,
        Ended = 6,
        Disposed = 7
    }
}
