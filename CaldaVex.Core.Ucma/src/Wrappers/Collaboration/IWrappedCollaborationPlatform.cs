/*
 * Wrapper over the collaboration platform that exposes capability flags and helper factories and
 * parsers. It starts up and shuts down the platform, creates user or application endpoints, lists
 * trusted domains and registers an unhandled exception handler. Endpoints are returned as
 * TLocalEndpoint, which must produce TGroupChatEndpoint group chat endpoints.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WebService;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedCollaborationPlatform<out TLocalEndpoint, out TGroupChatEndpoint>
        where TLocalEndpoint : IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
        where TGroupChatEndpoint : IWrappedGroupChatEndpoint
    {
        /// <summary>
        /// Reported capability for the kind of endpoint that CreateApplicationEndpoint creates.
        /// </summary>
        bool CanCreateApplicationEndpoints { get; }
        AuthenticationMode AuthenticationMode { get; }
        bool IsMultipartyChatAutomaticConfigurationSupported { get; }
        bool RequiresNormalizedSipAddress { get; }
        IWrappedInstanceIdGenerator InstanceIdGenerator { get; }
        IWrappedPresenceCategoryFactory PresenceCategoryFactory { get; }
        IWrappedRealTimeConnectionManager ConnectionManager { get; }
        IWrappedFormattedOutboundChatMessageFactory FormattedOutboundChatMessageFactory { get; }
        IWrappedFileServiceClientFactory FileServiceClientFactory { get; }
        IWrappedSipUriParser SipUriParser { get; }
        
        bool IsGroupRtfMessageSupported { get; }
        bool IsReportingImMediaCapabilitiesSupported { get; }
        bool AreImRtfHyperlinksSupported { get; }

        /// <summary>
        /// Startup and shutdown of the platform itself, separate from the endpoints created on it.
        /// </summary>
        Task StartupAsync();
        Task ShutdownAsync();
        /// <summary>
        /// User endpoints take general credentials settings, while application endpoints require
        /// trusted endpoint credentials settings. Both take the same connection settings, initial
        /// presence settings and execution context.
        /// </summary>
        TLocalEndpoint CreateUserEndpoint(IEndpointConnectionSettings connectionSettings, IEndpointCredentialsSettings endpointCredentialsSettings, IInitialPresenceAutoPublicationSettings initialPresenceAutoPublicationSettings, IExecutionContext executionContext);
        TLocalEndpoint CreateApplicationEndpoint(IEndpointConnectionSettings connectionSettings, TrustedEndpointCredentialsSettings trustedEndpointCredentialsSettings, IInitialPresenceAutoPublicationSettings initialPresenceAutoPublicationSettings, IExecutionContext executionContext);
		/// <summary>
		/// Returns the trusted domains as a sequence of wrapped values.
		/// </summary>
		IEnumerable<WrappedTrustedDomain> GetTrustedDomains();

        /// <summary>
        /// Registers a handler for exceptions that the platform does not handle itself.
        /// </summary>
        void SetUnhandledExceptionHandler(WrappedUnhandledExceptionHandler handler);
    }
}
