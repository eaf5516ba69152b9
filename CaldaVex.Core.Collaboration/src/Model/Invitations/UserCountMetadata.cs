namespace CaldaVex.Core.Collaboration.Model.Invitations
{
    /// <summary>
    /// Active user count for an invitation; the value is not range-checked.
    /// </summary>
    public sealed class UserCountMetadata : IInvitationMetadata
    {
        public UserCountMetadata(int activeUsers) 
        {
            ActiveUserCount = activeUsers;
        }

        /// <summary>
        /// The number of active users in this chat.
        /// </summary>
        public int ActiveUserCount { get; }
    }
}
