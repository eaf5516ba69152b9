/*
 * Event data reporting that a participant's attendance in a chat room changed, with IsActive
 * giving the new state. The room URI and participant must be non-null; the flag is stored as
 * passed.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedParticipantAttendanceChangedEventArgs : EventArgs
    {
        #region Constructors

        public WrappedParticipantAttendanceChangedEventArgs(Uri chatRoomUri, bool isActive, WrappedChatRoomParticipant chatRoomParticipant)
        {
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");
            AssertionHelper.NotNull(chatRoomParticipant, "chatRoomParticipant");

            this.ChatRoomUri         = chatRoomUri;
            this.IsActive            = isActive;
            this.ChatRoomParticipant = chatRoomParticipant;
        }

        #endregion

        #region Properties

        public Uri ChatRoomUri { get; }

        public bool IsActive { get; }

        public WrappedChatRoomParticipant ChatRoomParticipant { get; }

        #endregion
    }
}
