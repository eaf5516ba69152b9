/*
 * Event data carrying the new state of a group chat endpoint, stored as passed.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public class WrappedGroupChatEndpointStateChangedEventArgs : EventArgs
    {
        #region Constructors

        public WrappedGroupChatEndpointStateChangedEventArgs (WrappedGroupChatEndpointState state)
        {
            this.State = state;
        }

        #endregion

        #region Properties

        public WrappedGroupChatEndpointState State { get; }

        #endregion
    }
}
