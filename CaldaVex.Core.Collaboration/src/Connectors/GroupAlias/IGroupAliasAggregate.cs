using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using CaldaVex.Core.Collaboration.EventSourcing;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines the interface for a group alias aggregate.
    /// </summary>
    public interface IGroupAliasAggregate : IAggregate, ICommandHandler, IDisposable
    {
        /// <summary>
        ///     Raised when a group alias is updated.
        /// </summary>
        event EventHandler<GroupAliasUpdatedEventArgs> GroupAliasUpdated;

        /// <summary>
        ///     Gets the group aliases of the specified users.
        /// </summary>
        /// <param name="userIds">The user identifiers.</param>
        /// <returns>
        ///     A task which encapsulates the aliases keyed by user identifier.
        /// </returns>
        [NotNull]
        Task<IReadOnlyDictionary<string, string>> GetGroupAliasesAsync([NotNull] [ItemNotNull] IEnumerable<string> userIds);
    }
}
