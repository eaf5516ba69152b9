/*
 * Event data naming the last invitation ID marked as read; the ID is checked for null before it is
 * stored.
 */
using System;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class InvitationMarkedAsReadEventArgs : EventArgs
   {
      public InvitationMarkedAsReadEventArgs(IInvitationId lastReadId)
      {
         AssertionHelper.NotNull(lastReadId, nameof(lastReadId));

         LastReadId = lastReadId;
      }

      public IInvitationId LastReadId { get; }
   }
}
