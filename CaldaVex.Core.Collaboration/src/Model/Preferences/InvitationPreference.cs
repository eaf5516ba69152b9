/*
 * Records one invitation: its identifier, a target identifier, its metadata items and whether it
 * is new.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class InvitationPreference : IInvitationPreference
    {
        /// <summary>
        /// The target identifier must be non-empty, while the invitation identifier and metadata
        /// are only null-checked. No equality is defined, so instances compare by reference.
        /// </summary>
        public InvitationPreference(IInvitationId invitationId, string targetId,
            IEnumerable<IInvitationMetadata> metadata, bool isNew)
        {
            AssertionHelper.NotNull(invitationId, "invitationId");
            AssertionHelper.NotNullOrEmpty(targetId, "targetId");
            AssertionHelper.NotNull(metadata, "metadata");

            InvitationId = invitationId;
            TargetId = targetId;
            Metadata = metadata;
            IsNew = isNew;
        }

        public IInvitationId InvitationId { get; }

        public string TargetId { get; }

        public bool IsNew { get; }

        public IEnumerable<IInvitationMetadata> Metadata { get; }
    }
}
