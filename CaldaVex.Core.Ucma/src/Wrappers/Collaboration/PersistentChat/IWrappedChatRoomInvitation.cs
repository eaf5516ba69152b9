/*
 * Declares a chat room invitation with a room snapshot, an invitation id and a publish time.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IWrappedChatRoomInvitation
    {
        WrappedChatRoomSnapshot ChatRoomSnapshot { get; }
        int InvitationId { get; }
        DateTime PublishTime { get; }
    }
}
