/*
 * Holds the preference data for one invitation: its invitation id, target id, whether it is new,
 * and its metadata entries.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Invitations;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public interface IInvitationPreference
    {
        IInvitationId InvitationId { get; }

        string TargetId { get; }

        bool IsNew { get; }

        IEnumerable<IInvitationMetadata> Metadata { get; }
    }
}
