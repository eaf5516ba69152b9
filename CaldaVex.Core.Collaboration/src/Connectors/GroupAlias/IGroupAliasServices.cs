using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines the interface for group alias services.
    /// </summary>
    public interface IGroupAliasServices : IDisposable
    {
        /// <summary>
        ///     Raised when a group alias is updated.
        /// </summary>
        event EventHandler<GroupAliasUpdatedEventArgs> GroupAliasUpdated;

        /// <summary>
        ///     Gets the aliases of the specified users in the specified group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="userIds">The user identifiers.</param>
        /// <returns>
        ///     A task which encapsulates the aliases keyed by user identifier.
        /// </returns>
        [NotNull]
        Task<IReadOnlyDictionary<string, string>> GetGroupAliasesAsync([NotNull] string groupId, [NotNull] [ItemNotNull] IEnumerable<string> userIds);

        /// <summary>
        ///     Sets the alias of the specified user in the specified group.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="userAlias">The user alias.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <returns>
        ///     A task which encapsulates the resulting event identifier.
        /// </returns>
        [NotNull]
        Task<long> SetGroupAliasAsync([NotNull] string groupId, [NotNull] string userId, [NotNull] string userAlias, [NotNull] string clientId);
    }
}
