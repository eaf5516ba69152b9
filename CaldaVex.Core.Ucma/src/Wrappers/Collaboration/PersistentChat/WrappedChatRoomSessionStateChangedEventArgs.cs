/*
 * Event data carrying the new state of a chat room session as a single value, stored without
 * checks.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedChatRoomSessionStateChangedEventArgs : EventArgs
    {
        #region Constructors

        public WrappedChatRoomSessionStateChangedEventArgs(WrappedChatRoomSessionState chatRoomSessionState)
        {
            this.ChatRoomSessionState = chatRoomSessionState;
        }

        #endregion

        #region Properties

        public WrappedChatRoomSessionState ChatRoomSessionState { get; }

        #endregion
    }
}
