using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Runtime
{
    /// <summary>
    /// Defines a factory for creating UCMA Connectors.
    /// </summary>
    /// <typeparam name="TLocalEndpoint">The type of the local endpoint provided to the connector by this factory.</typeparam>
    /// <typeparam name="TGroupChatEndpoint">The type of the group chat endpoint used to host persistent chats.</typeparam>
    public interface IUcmaConnectorFactory<out TLocalEndpoint, out TGroupChatEndpoint> : IDisposable
    {
        /// <summary>
        /// Gets a value that provides access to static information about what features the connectors created by this factory support.
        /// </summary>
        ICapabilities Capabilities { get; }

        /// <summary>
        /// Gets a value that allows access to global metadata about the identities bound to the local endpoints configured by this factory.
        /// </summary>
        IIdentityConnector IdentityConnector { get; }

        /// <summary>
        /// Prepares the factory to build UCMA connectors with the provided settings.
        /// </summary>
        /// <param name="platformInitializationSettings">The mode of trust and client identity to utilize when building connectors.</param>
        /// <param name="supportedIdentityClaimTypes">The claim types required to be set within the claims identity on the success execution context.</param>
        /// <returns>A task representing the operation.</returns>
        Task InitializeAsync(AbstractPlatformInitializationSettings platformInitializationSettings, IEnumerable<string> supportedIdentityClaimTypes);

        /// <summary>
        /// Creates a connector for one endpoint and set of capabilities. Call InitializeAsync
        /// first, since it sets up trust and client identity; executionContext and schedulerService
        /// are passed to the new connector. The generic types are covariant, so a factory for
        /// derived endpoint types can stand in for one with base types.
        /// </summary>
        IUcmaConnector<TLocalEndpoint, TGroupChatEndpoint> Create(ApplicationType applicationType, IEndpointConnectionSettings endpointConnectionSettings, SupportedModalities supportedModalities,
            SupportedPreferences supportedPreferences, ClientDeviceType clientDeviceType, IExecutionContext executionContext, ISchedulerService schedulerService);
    }
}
