/*
 * Outcome of an inbound conference join: joined, failed, or rejected from the lobby.
 */
namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal enum InboundConferenceSessionJoinResult
    {
        Joined,
        Failed,
        RejectedFromLobby
    }
}
