using System;
using JetBrains.Annotations;

namespace CaldaVex.Core.Collaboration.Connectors.GroupAlias
{
    /// <summary>
    ///     Defines the interface for a group alias connector factory.
    /// </summary>
    public interface IGroupAliasConnectorFactory : IDisposable
    {
        /// <summary>
        ///     Creates a group alias connector which wraps the specified connector.
        /// </summary>
        /// <param name="shimmableConnector">The connector to wrap.</param>
        /// <returns>
        ///     A newly created connector instance.
        /// </returns>
        [NotNull]
        IShimmableConnector CreateConnector([NotNull] IShimmableConnector shimmableConnector);
    }
}
