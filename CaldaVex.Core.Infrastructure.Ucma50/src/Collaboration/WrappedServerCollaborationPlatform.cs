using System;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Infrastructure.Ucma50.Signaling;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.Wrappers;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using Microsoft.Rtc.Collaboration.PersistentChat;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    /// <summary>
    /// Wrapped versions of the <see cref="CollaborationPlatform"/> class used to create server collaboration endpoints.
    /// </summary>
    internal sealed class WrappedServerCollaborationPlatform : BaseWrappedCollaborationPlatform
    {
        /// <summary>
        /// Kept for StartupAsync. The connection manager can only be wrapped after the base startup
        /// has finished.
        /// </summary>
        private readonly IExecutionContext platformExecutionContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedServerCollaborationPlatform"/> class.
        /// </summary>
        /// <param name="collaborationPlatform">The collaboration platform to wrap.</param>
        /// <param name="platformExecutionContext">The execution context.</param>
        public WrappedServerCollaborationPlatform(
            CollaborationPlatform collaborationPlatform,
            IExecutionContext platformExecutionContext)
            : base(collaborationPlatform, AuthenticationMode.Local)
        {
            // The base constructor has already run by this point, so this check happens after the
            // platform has been handed to the base class.
            AssertionHelper.NotNull(platformExecutionContext, nameof(platformExecutionContext));
            this.platformExecutionContext = platformExecutionContext;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can create application endpoints.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can create application endpoints; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This property will always return <c>true</c> for server endpoints.
        /// </remarks>
        public override bool CanCreateApplicationEndpoints => true;

        /// <summary>
        /// Creates a trusted application endpoint for the SIP address of the credentials.
        /// </summary>
        public override IUnwrappableLocalEndpoint<LocalEndpoint, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>> CreateApplicationEndpoint(
            IEndpointConnectionSettings connectionSettings, TrustedEndpointCredentialsSettings trustedEndpointCredentialsSettings,
            IInitialPresenceAutoPublicationSettings initialPresenceAutoPublicationSettings, IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(trustedEndpointCredentialsSettings, nameof(trustedEndpointCredentialsSettings));
            AssertionHelper.NotNull(executionContext, nameof(executionContext));

            ApplicationEndpoint applicationEndpoint = new ApplicationEndpoint(
                CollaborationPlatform, new ApplicationEndpointSettings(trustedEndpointCredentialsSettings.SipAddress.OriginalString));
            return new WrappedApplicationEndpoint(applicationEndpoint, executionContext);
        }

        /// <summary>
        /// Starts the platform. This method call is mandatory before endpoints can be established on the CollaborationPlatform.
        /// </summary>
        public override async Task StartupAsync()
        {
            // The base startup must finish first, because the platform's connection manager is
            // wrapped only after startup completes.
            await base.StartupAsync();
            // The "as" cast gives null if the platform's connection manager is not a
            // RealTimeServerConnectionManager, and that null is what gets passed to the wrapper.
            ConnectionManager =
                new WrappedRealTimeServerConnectionManager(
                    CollaborationPlatform.ConnectionManager as RealTimeServerConnectionManager,
                    platformExecutionContext);
        }
    }
}
