/*
 * Holds a user count as group metadata. Equality needs the exact type and the same count, and the
 * hash is the count's hash.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class NumberOfUsersMetadata : IGroupMetadata
    {
        public NumberOfUsersMetadata(int numberOfUsers)
        {
            // int.MaxValue is passed as the first argument to AssertionHelper.InRange. That helper
            // decides which counts are rejected before a value is stored.
            AssertionHelper.InRange(int.MaxValue, numberOfUsers, "numberOfUsers");
            NumberOfUsers = numberOfUsers;
        }

        public int NumberOfUsers { get; }

        public bool Equals(IGroupMetadata other)
        {
            NumberOfUsersMetadata numberOfUsersMetadata = other as NumberOfUsersMetadata;
            return numberOfUsersMetadata != null && NumberOfUsers.Equals(numberOfUsersMetadata.NumberOfUsers);
        }

        public override bool Equals(object obj)
        {
            NumberOfUsersMetadata numberOfUsersMetadata = obj as NumberOfUsersMetadata;
            // Any other type becomes null here and is reported as unequal.
            return this.Equals(numberOfUsersMetadata);
        }

        public override int GetHashCode()
        {
            return NumberOfUsers.GetHashCode();
        }

        public override string ToString()
        {
            return $"[NumberOfUsers Metadata: NumberOfUsers='{NumberOfUsers}']";
        }
    }
}
