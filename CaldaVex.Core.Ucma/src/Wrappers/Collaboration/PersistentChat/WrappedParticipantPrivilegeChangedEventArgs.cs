/*
 * Event data reporting a privilege change for a participant in a chat room. The participant object
 * carries the manager and presenter flags. The room URI and participant must both be non-null.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedParticipantPrivilegeChangedEventArgs : EventArgs
    {
        #region Constructors

        public WrappedParticipantPrivilegeChangedEventArgs(Uri chatRoomUri, WrappedChatRoomParticipant chatRoomParticipant)
        {
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");
            AssertionHelper.NotNull(chatRoomParticipant, "chatRoomParticipant");

            this.ChatRoomUri = chatRoomUri;
            this.Participant = chatRoomParticipant;
        }

        #endregion 

        #region Properties

        public Uri ChatRoomUri { get; }

        public WrappedChatRoomParticipant Participant { get; }

        #endregion
    }
}
