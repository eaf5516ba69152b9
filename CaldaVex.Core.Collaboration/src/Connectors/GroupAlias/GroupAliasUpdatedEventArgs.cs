namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    using CaldaVex.Core.Common.Runtime;
    using System;

    /// <summary>
    ///     Encapsulates data about a group alias update.
    /// </summary>
    public sealed class GroupAliasUpdatedEventArgs : EventArgs
    {
        /// <summary>
        ///     Initializes a <see cref="GroupAliasUpdatedEventArgs" />.
        /// </summary>
        /// <param name="groupId">
        ///     The ID of the group in which the group alias was updated.
        /// </param>
        /// <param name="userId">
        ///     The ID of the user for whom the group alias was updated.
        /// </param>
        /// <param name="alias">
        ///     The updated group alias.
        /// </param>
        /// <param name="version">
        ///     The updated group alias version.
        /// </param>
        /// <param name="clientId">
        ///     An arbitrary value that can optionally be specified by the caller on the client.
        /// </param>
        public GroupAliasUpdatedEventArgs(string groupId, string userId, string alias, long version, string clientId)
        {
            // Only the group and user IDs are required. A null alias means the alias was cleared,
            // and a null client ID is allowed.
            AssertionHelper.NotNull(groupId, nameof(groupId));
            AssertionHelper.NotNull(userId, nameof(userId));

            GroupId = groupId;
            UserId = userId;
            Alias = alias;
            Version = version;
            // Stored exactly as passed, so listeners can compare it with the client ID they sent
            // to recognise their own updates coming back.
            ClientId = clientId;
        }

        /// <summary>
        ///     Gets an arbitrary, caller-specified value that can be used to filter outgoing notifications and detect loop-backs.
        /// </summary>
        public string ClientId { get; }

        /// <summary>
        ///     Gets the ID of the group in which the group alias was updated.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        ///     Gets the updated group alias.
        /// </summary>
        /// <remarks>
        ///     If this is <see langword="null" /> then the group alias was cleared.
        /// </remarks>
        public string Alias { get; }

        /// <summary>
        ///     Gets the ID of the user for whom the group alias was updated.
        /// </summary>
        public string UserId { get; }

        /// <summary>
        ///     Gets the updated group alias version.
        /// </summary>
        public long Version { get; }
    }
}
