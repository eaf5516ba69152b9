/*
 * Describes one member of a group: a non-null user id, manager and presenter flags, and a non-null
 * sequence of user metadata. No equality is defined, so instances compare by reference.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class GroupParticipant
    {
        public GroupParticipant(string userId, bool isManager, bool isPresenter, IEnumerable<IUserMetadata> userMetadata)
        {
            AssertionHelper.NotNull(userId, "userId");
            AssertionHelper.NotNull(userMetadata, "userMetadata");
            UserId = userId;
            IsManager = isManager;
            IsPresenter = isPresenter;
            UserMetadata = userMetadata;
        }

        public string UserId { get; }
        public bool IsManager { get; }
        public bool IsPresenter { get; }
        public IEnumerable<IUserMetadata> UserMetadata { get; }

        public override string ToString()
        {
            return $"[Group Participant: ID='{UserId}', Is Manager='{IsManager}', Is Presenter='{IsPresenter}', User Metadata='{(UserMetadata.Any() ? string.Join(", ", UserMetadata) : "<none>")}']";
        }
    }
}
