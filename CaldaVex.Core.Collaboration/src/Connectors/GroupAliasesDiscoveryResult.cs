using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Provides a immutable class that exposes the result of group aliases discovery.
    /// </summary>
    public sealed class GroupAliasesDiscoveryResult
    {
        /// <summary>
        /// Instantiates a new <see cref="GroupAliasesDiscoveryResult"/>.
        /// </summary>
        /// <param name="remoteParticipantAliasesById">
        /// The remote participant aliases, keyed by participant ID.
        /// </param>
        /// <param name="localUserGroupAlias">
        /// The local user group alias.
        /// </param>
        /// <param name="sessionId">
        /// The identifier of the session to which the group alias pertains.
        /// </param>
        public GroupAliasesDiscoveryResult(IReadOnlyDictionary<string, string> remoteParticipantAliasesById, string localUserGroupAlias, string sessionId)
        {
            // The dictionary is stored by reference and not copied. The class is only as immutable
            // as the map passed in.
            AssertionHelper.NotNull(remoteParticipantAliasesById, nameof(remoteParticipantAliasesById));
            AssertionHelper.NotNull(sessionId, nameof(sessionId));

            RemoteParticipantAliasesById = remoteParticipantAliasesById;
            LocalUserGroupAlias = localUserGroupAlias;
            SessionId = sessionId;
        }

        /// <summary>
        /// Gets the remote participant aliases.
        /// </summary>
        public IReadOnlyDictionary<string, string> RemoteParticipantAliasesById { get; }

        /// <summary>
        /// Gets the local user group alias.
        /// </summary>
        public string LocalUserGroupAlias { get; }

        /// <summary>
        /// Gets the identifier of the session to which the group aliases pertain.
        /// </summary>
        public string SessionId { get; }

        /// <summary>
        /// Provides a string representation of the discovery result.
        /// </summary>
        /// <returns>
        /// The string representation.
        /// </returns>
        public override string ToString()
        {
            // Only the count of remote aliases is printed, not the alias values.
            return $"[Group Aliases Discovery Result: Remote Participant Aliases='{RemoteParticipantAliasesById.Count}', Local User Group Alias='{LocalUserGroupAlias ?? "<none>"}', Session ID='{SessionId}']";
        }
    }
}
