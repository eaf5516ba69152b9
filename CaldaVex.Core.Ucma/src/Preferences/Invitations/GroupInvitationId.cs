/*
 * Wraps the integer invitation id of a group chat room invitation as an IInvitationId.
 */
using CaldaVex.Core.Collaboration.Model.Invitations;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal sealed class GroupInvitationId : IInvitationId
    {
        public GroupInvitationId(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
