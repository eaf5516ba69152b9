/*
 * Holds one chat room invitation as an immutable value: an id, a room snapshot and a publish time,
 * each set once by the constructor and exposed through get-only properties.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    internal sealed class WrappedChatRoomInvitation : IWrappedChatRoomInvitation
    {
        public WrappedChatRoomInvitation(int invitationId, WrappedChatRoomSnapshot chatRoomSnapshot, DateTime publishTime)
        {
            // Only the snapshot is checked for null, since the id and publish time are value
            // types.
            AssertionHelper.NotNull(chatRoomSnapshot, "chatRoomSnapshot");

            this.InvitationId = invitationId;
            this.ChatRoomSnapshot = chatRoomSnapshot;
            this.PublishTime = publishTime;
        }

        public WrappedChatRoomSnapshot ChatRoomSnapshot { get; }

        public int InvitationId { get; }

        public DateTime PublishTime { get; }
    }
}
