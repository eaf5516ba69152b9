using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines the interface for a group alias aware sessions manager.
    /// </summary>
    internal interface IGroupAliasAwareSessionsManager : IDisposable
    {
        /// <summary>
        ///     Raised when a group alias is changed.
        /// </summary>
        event EventHandler<GroupAliasChangedEventArgs> GroupAliasChanged;

        /// <summary>
        ///     Raised when the local user group alias is changed.
        /// </summary>
        event EventHandler<LocalUserGroupAliasChangedEventArgs> LocalUserGroupAliasChanged;

        /// <summary>
        ///     Initializes the manager for the specified local user.
        /// </summary>
        /// <param name="localUserId">The local user identifier.</param>
        void Initialize([NotNull] string localUserId);

        /// <summary>
        ///     Adds a group alias aware session for the specified group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>
        ///     The group alias aware session.
        /// </returns>
        [NotNull]
        IGroupAliasAwareSession AddGroupAliasAwareSession([NotNull] string groupId);

        /// <summary>
        ///     Flushes the alias notification for the specified user in the specified group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="userId">The user identifier.</param>
        void FlushAliasNotification([NotNull] string groupId, [NotNull] string userId);

        /// <summary>
        ///     Sets the local user alias in the specified group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="alias">The alias.</param>
        /// <returns>
        ///     A task which encapsulates the local user group alias ID.
        /// </returns>
        [NotNull]
        Task<ILocalUserGroupAliasId> SetAliasAsync([NotNull] string groupId, [NotNull] string alias);

        /// <summary>
        ///     Removes the group alias aware session for the specified group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        void RemoveGroupAliasAwareSession([NotNull] string groupId);

        /// <summary>
        ///     Removes all group alias aware sessions.
        /// </summary>
        void RemoveAllGroupAliasAwareSessions();

        /// <summary>
        ///     Gets the local user alias in the specified group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>
        ///     A task which encapsulates the local user alias.
        /// </returns>
        [NotNull]
        Task<string> GetLocalUserGroupAliasAsync([NotNull] string groupId);
    }
}
