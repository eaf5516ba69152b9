/*
 * Event data carrying one received chat message, stored as passed without a null check.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedChatMessageReceivedEventArgs : EventArgs
    {
        #region Constructors

        public WrappedChatMessageReceivedEventArgs(WrappedChatMessage message)
        {
            this.Message = message;
        }

        #endregion

        #region Properties

        public WrappedChatMessage Message { get; }

        #endregion
    }
}
