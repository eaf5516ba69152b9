using System;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines the interface for a group alias aggregate factory.
    /// </summary>
    public interface IGroupAliasAggregateFactory : IDisposable
    {
        /// <summary>
        ///     Creates a group alias aggregate.
        /// </summary>
        /// <param name="aggregateId">The aggregate identifier.</param>
        /// <returns>
        ///     A newly created group alias aggregate instance.
        /// </returns>
        [NotNull]
        IGroupAliasAggregate Create([NotNull] string aggregateId);
    }
}
