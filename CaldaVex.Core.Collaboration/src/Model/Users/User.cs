/*
 * A user identified by a string and described by a sequence of user metadata items; ToString lists
 * each item joined by commas. No equality is defined, so instances compare by reference.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    public sealed class User
    {
        public User(string id, IEnumerable<IUserMetadata> metadata)
        {
            AssertionHelper.NotNull(id, "id");
            AssertionHelper.NotNull(metadata, "metadata");

            Id = id;
            Metadata = metadata;
        }

        public string Id { get; }

        public IEnumerable<IUserMetadata> Metadata { get; }

        public override string ToString() => $"[User: ID='{Id}', Metadata='{string.Join(", ", Metadata)}']";
    }
}
