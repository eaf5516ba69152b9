/*
 * Event data for one chat room invitation. The constructor asserts the invitation is non-null, so
 * handlers can read Invitation without checking.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedChatRoomInvitationEventArgs : EventArgs
    {
        #region Constructors

        public WrappedChatRoomInvitationEventArgs(IWrappedChatRoomInvitation invitation)
        {
            AssertionHelper.NotNull(invitation, "invitation");

            this.Invitation = invitation;
        }

        #endregion 

        #region Properties

        public IWrappedChatRoomInvitation Invitation { get; }

        #endregion
    }
}
