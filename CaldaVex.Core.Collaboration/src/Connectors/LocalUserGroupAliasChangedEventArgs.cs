using System;
using CaldaVex.Core.Collaboration.Model.Groups;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Represents <see cref="EventArgs"/> that describe a change to the local user group alias.
    /// </summary>
    public sealed class LocalUserGroupAliasChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new <see cref="LocalUserGroupAliasChangedEventArgs"/>.
        /// </summary>
        /// <param name="groupId">
        /// The ID of the group containing the local user alias.
        /// </param>
        /// <param name="localUserGroupAliasId">
        /// The ID of the group alias that has changed.
        /// </param>
        /// <param name="alias">
        /// The new alias for the group alias.
        /// </param>
        /// <param name="sessionId">
        /// The identifier of the session to which the group alias pertains.
        /// </param>
        public LocalUserGroupAliasChangedEventArgs(string groupId, ILocalUserGroupAliasId localUserGroupAliasId, string alias, string sessionId)
        {
            // Group, alias ID and session must be non-null. Alias is unchecked and may be null.
            AssertionHelper.NotNull(groupId, "groupId");
            AssertionHelper.NotNull(localUserGroupAliasId, "localUserGroupAliasId");
            AssertionHelper.NotNull(sessionId, "sessionId");

            GroupId = groupId;
            LocalUserGroupAliasId = localUserGroupAliasId;
            Alias = alias;
            SessionId = sessionId;
        }
        
        /// <summary>
        /// Gets the ID of the group containing the local user alias.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        /// Gets the ID of the group alias that has changed.
        /// </summary>
        public ILocalUserGroupAliasId LocalUserGroupAliasId { get; }

        /// <summary>
        /// Gets the new alias for the group alias.
        /// </summary>
        public string Alias { get; }

        /// <summary>
        /// Gets the identifier of the session to which the group alias pertains.
        /// </summary>
        public string SessionId { get; }
    }
}
