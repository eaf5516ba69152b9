/*
 * Lifecycle states of a multiparty conversation. The enum has no access modifier, so it is
 * internal by default.
 */
namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    enum MultipartyConversationState
    {
        Idle,
        Incoming,
        AutoJoining,
        Creating,
        EscalatingRemotely,
        EscalatingLocally,
        Joining,
        InLobby,
        Joined,
        Ended,
        Disposed
    }
}
