/*
 * Adapts a UCMA CollaborationPlatform to the wrapped platform interface by exposing capability
 * flags, shared helper factories, a SIP URI parser and user endpoint creation. StartupAsync and
 * ShutdownAsync turn the platform's Begin/End pairs into tasks with Task.Factory.FromAsync and run
 * them through ExceptionWrappingHelper, so failures surface as wrapped exceptions. Subclasses
 * supply CreateApplicationEndpoint and assign ConnectionManager. ShutdownAsync depends on
 * ConnectionManager being set, because it detaches that manager's handlers before the platform
 * shuts down.
 */
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.PersistentChat;
using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat.WebService;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence;
using CaldaVex.Core.Infrastructure.Ucma50.Signaling;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WebService;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    // protected : never intended for direct use : cannot handle local endpoints without special context(s)
    internal abstract class BaseWrappedCollaborationPlatform : IWrappedCollaborationPlatform<IUnwrappableLocalEndpoint<LocalEndpoint, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>>, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>>
    {
        /// <summary>
        /// These helpers are static, so they are created once for the type and shared by every
        /// platform instance; the properties below return these same objects.
        /// </summary>
        private static readonly IWrappedFileServiceClientFactory FileServiceClientFactoryInstance = new WrappedFileServiceClientFactory();
        private static readonly IWrappedFormattedOutboundChatMessageFactory FormattedOutboundChatMessageFactoryInstance = new WrappedFormattedOutboundChatMessageFactory();
        private static readonly IWrappedInstanceIdGenerator InstanceIdGeneratorInstance = new WrappedInstanceIdGenerator();
        private static readonly IWrappedPresenceCategoryFactory PresenceCategoryFactoryInstance = new WrappedPresenceCategoryFactory();
        private static readonly IWrappedSipUriParser SipUriParserInstance = new WrappedSipUriParser();

        /// <summary>
        /// Subclasses decide whether this is supported; CanCreateApplicationEndpoints reports false
        /// unless a subclass overrides it.
        /// </summary>
        public abstract IUnwrappableLocalEndpoint<LocalEndpoint, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>> CreateApplicationEndpoint(IEndpointConnectionSettings connectionSettings, TrustedEndpointCredentialsSettings trustedEndpointCredentialsSettings, IInitialPresenceAutoPublicationSettings initialPresenceAutoPublicationSettings, CaldaVex.Core.Common.Runtime.IExecutionContext executionContext);

        protected BaseWrappedCollaborationPlatform(CollaborationPlatform collaborationPlatform, AuthenticationMode authenticationMode)
        {
            // Checked here because every other member dereferences CollaborationPlatform without a
            // null check.
            AssertionHelper.NotNull(collaborationPlatform, "collaborationPlatform");
            CollaborationPlatform = collaborationPlatform;
            AuthenticationMode = authenticationMode;
        }

        protected CollaborationPlatform CollaborationPlatform { get; private set; }

        public AuthenticationMode AuthenticationMode { get; private set; }

        public virtual async Task StartupAsync()
        {
            // The null state argument is passed straight to BeginStartup. Awaiting inside the
            // helper lets an exception thrown by EndStartup be caught and wrapped.
            await ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(async () => await Task.Factory.FromAsync(CollaborationPlatform.BeginStartup, CollaborationPlatform.EndStartup, null));
            // Runs only after startup completes without throwing. Setting the flag to false leaves
            // DNS load balancing enabled.
            CollaborationPlatform.ConnectionManager.DnsLoadBalancingDisabled = false;
        }

        /// <summary>
        /// Creates a user endpoint for the SIP address of the credentials, signing in with the network credential of
        /// untrusted credentials; it registers once established.
        /// </summary>
        public IUnwrappableLocalEndpoint<LocalEndpoint, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>> CreateUserEndpoint(IEndpointConnectionSettings connectionSettings, IEndpointCredentialsSettings endpointCredentialsSettings, IInitialPresenceAutoPublicationSettings initialPresenceAutoPublicationSettings, CaldaVex.Core.Common.Runtime.IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(endpointCredentialsSettings, "endpointCredentialsSettings");
            AssertionHelper.NotNull(executionContext, "executionContext");

            // The credential is set only when the settings are
            // UntrustedEndpointCredentialsSettings. For any other settings type, the 'as' cast and
            // '?.' yield null. Wrapping also covers exceptions from the UserEndpoint constructor.
            UserEndpoint userEndpoint = ExceptionWrappingHelper.ExecuteAndWrapExceptions(() => new UserEndpoint(CollaborationPlatform, new UserEndpointSettings(endpointCredentialsSettings.SipAddress.OriginalString)
            {
                Credential = (endpointCredentialsSettings as UntrustedEndpointCredentialsSettings)?.NetworkCredential
            }));
            return new WrappedUserEndpoint(userEndpoint, executionContext);
        }

        public IWrappedSipUriParser SipUriParser { get { return SipUriParserInstance; } }
        public bool IsGroupRtfMessageSupported { get { return true; } }
        public bool IsReportingImMediaCapabilitiesSupported { get { return true; } }
        public bool AreImRtfHyperlinksSupported { get { return true; } }
        /// <summary>
        /// Virtual so that a subclass able to build application endpoints can report true alongside
        /// its CreateApplicationEndpoint.
        /// </summary>
        public virtual bool CanCreateApplicationEndpoints { get { return false; } }
        public bool IsMultipartyChatAutomaticConfigurationSupported { get { return true; } }
        public bool RequiresNormalizedSipAddress { get { return false; } }

        public IWrappedInstanceIdGenerator InstanceIdGenerator { get { return InstanceIdGeneratorInstance; } }

        public IWrappedPresenceCategoryFactory PresenceCategoryFactory { get { return PresenceCategoryFactoryInstance; } }

        /// <summary>
        /// Set by subclasses. ShutdownAsync reads it, so it must be assigned before shutdown.
        /// </summary>
        public IWrappedRealTimeConnectionManager ConnectionManager { get; protected set; }

        public IWrappedFormattedOutboundChatMessageFactory FormattedOutboundChatMessageFactory { get { return FormattedOutboundChatMessageFactoryInstance; } }

        public IWrappedFileServiceClientFactory FileServiceClientFactory { get { return FileServiceClientFactoryInstance; } }

        public Task ShutdownAsync()
        {
            // Handlers are detached first, so connection events raised while the platform shuts
            // down are no longer forwarded. This call runs synchronously, so an exception here is
            // thrown directly and is not wrapped.
            ConnectionManager.UnregisterEventHandlers();
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(async () => await Task.Factory.FromAsync(CollaborationPlatform.BeginShutdown, CollaborationPlatform.EndShutdown, null));
        }

        public IEnumerable<WrappedTrustedDomain> GetTrustedDomains()
        {
            // ToList materializes the converted domains, so callers get a snapshot and enumerating
            // twice does not query the platform again.
            return CollaborationPlatform.GetTrustedDomains().Select(td => td.ToWrapped()).ToList();
        }

        public void SetUnhandledExceptionHandler(WrappedUnhandledExceptionHandler handler)
        {
            // A null handler clears the hook instead of installing a delegate that would call
            // null.
            if (handler == null)
            {
                UnhandledExceptionManager.VerifyAndIgnoreUnhandledThreadPoolException = null;
                return;
            }
            // The callback and state arguments are dropped, and the handler's result is returned
            // as is. Because the hook is a static member, the last call from any platform instance
            // replaces earlier ones.
            UnhandledExceptionManager.VerifyAndIgnoreUnhandledThreadPoolException
                = (exception, callback, state) => handler(exception);
        }
    }
}
