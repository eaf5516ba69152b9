/*
 * Answers display-name lookups for the single remote user of a private conversation.
 * GetDisplayName compares the requested ID with the stored one, ignoring case. On a match it
 * returns the resolver's Dependency, and otherwise null.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;

    /// <summary>
    ///     Represents a mechanism to retrieve a remote user's display name.
    /// </summary>
    internal sealed class PrivateRemoteUserDisplayNameProvider : IRemoteUserDisplayNameProvider
    {
        private readonly string remoteUserId;
        /// <summary>
        /// Dependency is read at each matching lookup, not in the constructor.
        /// </summary>
        private readonly IDependencyResolver<string> remoteUserDisplayNameResolver;

        /// <summary>
        ///     Instantiates a new instance of the <see cref="PrivateRemoteUserDisplayNameProvider"/> class.
        /// </summary>
        public PrivateRemoteUserDisplayNameProvider(string remoteUserId, IDependencyResolver<string> remoteUserDisplayNameResolver)
        {
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");
            AssertionHelper.NotNull(remoteUserDisplayNameResolver, "remoteUserDisplayNameResolver");

            this.remoteUserId = remoteUserId;
            this.remoteUserDisplayNameResolver = remoteUserDisplayNameResolver;
        }

        /// <inheritdoc/>
        public string GetDisplayName(string userId)
        {
            AssertionHelper.NotNullOrEmpty(userId, "userId");

            // The comparison is ordinal and ignores case, so "ABC" and "abc" match; any other user
            // ID returns null instead of throwing.
            if (!string.Equals(userId, this.remoteUserId, System.StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return this.remoteUserDisplayNameResolver.Dependency;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Only the remote user ID is formatted, so ToString never reads the resolver's
            // Dependency.
            var remoteUserDisplayNameResolverString =
                $"Private Remote User Display Name Resolver: Remote User Id='{this.remoteUserId}'";
            
            return $"[{remoteUserDisplayNameResolverString}]";
        }
    }
}
