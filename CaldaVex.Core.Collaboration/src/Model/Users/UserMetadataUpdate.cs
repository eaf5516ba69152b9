/*
 * Carries new metadata for the user with the given identifier; both are checked for null and
 * stored as passed, and ToString joins the items with commas.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    public sealed class UserMetadataUpdate : IUserMetadataUpdate
    {
        public UserMetadataUpdate(string userId, IEnumerable<IUserMetadata> metadata)
        {
            AssertionHelper.NotNull(userId, "userId");
            AssertionHelper.NotNull(metadata, "metadata");

            UserId = userId;
            Metadata = metadata;
        }

        public string UserId { get; }

        public IEnumerable<IUserMetadata> Metadata { get; }

        public override string ToString() =>
            $"[User Metadata Update: User ID='{UserId}', Metadata='{string.Join(", ", Metadata)}']";
    }
}
