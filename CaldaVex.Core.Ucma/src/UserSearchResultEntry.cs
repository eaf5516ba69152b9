using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Provides information about an individual result entry in a user search.
    /// </summary>
    internal sealed class UserSearchResultEntry
    {
        /// <summary>
        /// User of the search result entry.
        /// </summary>
        public User User { get; }

        /// <summary>
        /// The user metadata that was inferred from inspecting the user at the time of the search.
        /// </summary>
        public IEnumerable<IUserMetadata> InferredMetadata { get; }

        /// <summary>
        /// Both arguments are required; an entry with no inferred metadata takes an empty sequence,
        /// not null.
        /// </summary>
        public UserSearchResultEntry(User user, IEnumerable<IUserMetadata> inferredMetadata)
        {
            AssertionHelper.NotNull(user, nameof(user));
            AssertionHelper.NotNull(inferredMetadata, nameof(inferredMetadata));

            User = user;
            InferredMetadata = inferredMetadata;
        }

        public override string ToString()
        {
            // The metadata sequence is enumerated on every call, so a lazy sequence is evaluated
            // again each time the entry is logged.
            return $"[{nameof(UserSearchResultEntry)}: {nameof(User)}='{User}', {nameof(InferredMetadata)}='{string.Join(", ", InferredMetadata)}']";
        }
    }
}
