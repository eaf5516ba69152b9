namespace CaldaVex.Core.Collaboration.Model.Invitations
{
    /// <summary>
    /// An item of metadata describing an invitation (display name, user count, ...).
    /// </summary>
    public interface IInvitationMetadata
    {
    }
}
