/*
 * Result of browsing chat rooms by invitation: the invitations found plus the highest invitation
 * id. Only the invitation sequence is null-checked; the id can be any int value.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedBrowseChatRoomByInvitationResult
    {
        #region Constructors

        public WrappedBrowseChatRoomByInvitationResult(
            IEnumerable<IWrappedChatRoomInvitation> invitations, 
            int maximumInvitationId)
        {
            AssertionHelper.NotNull(invitations, "invitations");

            this.Invitations          = invitations;
            this.MaximumInvitationId  = maximumInvitationId;
        }

        #endregion 

        #region Properties

        public IEnumerable<IWrappedChatRoomInvitation> Invitations { get; }

        public int MaximumInvitationId { get; }

        #endregion
    }
}
