namespace CaldaVex.Core.Collaboration.Model.Invitations
{
    /// <summary>
    /// Identifies an invitation to a group.
    /// </summary>
    public interface IInvitationId
    {
    }
}
