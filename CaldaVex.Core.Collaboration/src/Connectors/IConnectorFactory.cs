using System;
using JetBrains.Annotations;
using CaldaVex.Core.Common.Optional;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines an interface for a connector factory
    /// </summary>
    /// <remarks>
    ///     A connector factory exposes ICaldaVex's capabilities.
    /// </remarks>
    public interface IConnectorFactory
    {
        /// <summary>
        ///     Gets the connector capabilities
        /// </summary>
        [NotNull]
        ICapabilities Capabilities { get; }

        /// <summary>
        ///     Gets the identity connector
        /// </summary>
        [NotNull]
        IIdentityConnector IdentityConnector { get; }

        /// <summary>
        ///     Creates a connector
        /// </summary>
        /// <param name="applicationType">The type of application the connector is used from</param>
        /// <param name="supportedModalities">Modalities supported by the connector</param>
        /// <param name="supportedPreferences">Preferences supported by the connector</param>
        /// <param name="clientDeviceType">The supported client device types</param>
        /// <param name="applicationName">The name of the client application</param>
        /// <param name="executionContext">IExecutionContext required by a few connector methods.</param>
        /// <param name="transformationFunc">Function which transforms/shims the newly created connector, creates the final connector and
        /// returns it to the caller</param>
        /// <returns>The result of connector creation.</returns>
        [NotNull]
        ConnectorCreationResult<IShimmableConnector, TTransformationData> CreateConnector<TTransformationData>(ApplicationType applicationType, SupportedModalities supportedModalities, SupportedPreferences supportedPreferences, ClientDeviceType clientDeviceType, [NotNull] string applicationName, [NotNull] Common.Runtime.IExecutionContext executionContext, Func<IShimmableConnector, ConnectorCreationResult<IShimmableConnector, TTransformationData>> transformationFunc);
    }
}
