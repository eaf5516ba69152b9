using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines the interface for a group alias aware session.
    /// </summary>
    internal interface IGroupAliasAwareSession : IDisposable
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
        ///     Gets the group identifier.
        /// </summary>
        [NotNull]
        string GroupId { get; }

        /// <summary>
        ///     Initializes the session for the specified users.
        /// </summary>
        /// <param name="userIds">The user identifiers.</param>
        /// <returns>
        ///     A task which encapsulates the group aliases discovery result.
        /// </returns>
        [NotNull]
        Task<GroupAliasesDiscoveryResult> InitializeAsync([NotNull] [ItemNotNull] IEnumerable<string> userIds);

        /// <summary>
        ///     Flushes the alias notification for the specified user.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        void FlushAliasNotification([NotNull] string userId);

        /// <summary>
        ///     Sets the local user alias.
        /// </summary>
        /// <param name="alias">The alias.</param>
        /// <returns>
        ///     A task which encapsulates the local user group alias ID.
        /// </returns>
        [NotNull]
        Task<ILocalUserGroupAliasId> SetAliasAsync([NotNull] string alias);

        /// <summary>
        ///     Gets the local user alias.
        /// </summary>
        /// <returns>
        ///     A task which encapsulates the local user alias.
        /// </returns>
        [NotNull]
        Task<string> GetLocalUserAliasAsync();
    }
}
