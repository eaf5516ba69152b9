/*
 * Event data that carries a received invitation preference, checked for null before it is stored
 * in the read-only Invitation property.
 */
using System;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
   public sealed class InvitationReceivedEventArgs : EventArgs
   {
      public InvitationReceivedEventArgs(IInvitationPreference invitation)
      {
         AssertionHelper.NotNull(invitation, nameof(invitation));

         Invitation = invitation;
      }

      public IInvitationPreference Invitation { get; }
   }
}
