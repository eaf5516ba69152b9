using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines the interface for a group alias aware session factory.
    /// </summary>
    internal interface IGroupAliasAwareSessionFactory
    {
        /// <summary>
        ///     Creates a group alias aware session.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="localUserId">The local user identifier.</param>
        /// <param name="instanceId">The instance identifier.</param>
        /// <returns>
        ///     A newly created group alias aware session instance.
        /// </returns>
        [NotNull]
        IGroupAliasAwareSession CreateGroupAliasAwareSession([NotNull] string groupId, [NotNull] string localUserId, [NotNull] string instanceId);
    }
}
