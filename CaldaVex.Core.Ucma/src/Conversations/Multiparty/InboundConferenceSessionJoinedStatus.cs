/*
 * Where an inbound conference join ended up: waiting in the lobby or joined.
 */
namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal enum InboundConferenceSessionJoinedStatus
    {
        InLobby,
        Joined
    }
}
