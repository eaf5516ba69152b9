using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Invitations
{
    /// <summary>
    /// Invitation display name; must be non-null.
    /// </summary>
    public sealed class DisplayNameMetadata : IInvitationMetadata
    {
        public DisplayNameMetadata(string displayName) 
        {
            AssertionHelper.NotNull(displayName, "displayName");

            DisplayName = displayName;
        }

        /// <summary>
        /// Gets the display name of the invitation.
        /// </summary>
        public string DisplayName { get; }
    }
}
