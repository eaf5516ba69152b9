/*
 * Wraps a UCMA collaboration platform that is fixed to remote authentication, and exposes its
 * connection manager through a wrapper bound to an execution context. The constructor hands the
 * platform to the base class, checks the context, then wraps the connection manager of the
 * platform the base class holds. Requests for application endpoints are refused.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.PersistentChat;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    [ExcludeFromCodeCoverage]
    internal sealed class WrappedClientCollaborationPlatform : BaseWrappedCollaborationPlatform
    {
        #region Constructors
        /// <summary>
        /// Every instance passes AuthenticationMode.Remote to the base, whatever the caller wants.
        /// </summary>
        public WrappedClientCollaborationPlatform(
            CollaborationPlatform collaborationPlatform, IExecutionContext executionContext)
            : base(collaborationPlatform, AuthenticationMode.Remote)
        {
            // Only the execution context is checked here. The base constructor has already run
            // with collaborationPlatform before this line.
            AssertionHelper.NotNull(executionContext, "executionContext");

            // Connection manager is wrapped from the platform the base class stores, using the
            // checked execution context.
            ConnectionManager = new Signaling.WrappedRealTimeConnectionManager<Microsoft.Rtc.Signaling.RealTimeConnectionManager>(
                CollaborationPlatform.ConnectionManager, executionContext);
        }
        #endregion

        #region BaseWrappedCollaborationPlatform Method Implementations
        /// <summary>
        /// None of the parameters are read, so the settings and context passed in have no effect.
        /// </summary>
        public override IUnwrappableLocalEndpoint<LocalEndpoint, IUnwrappableGroupChatEndpoint<PersistentChatEndpoint>>
            CreateApplicationEndpoint(
                IEndpointConnectionSettings connectionSettings, TrustedEndpointCredentialsSettings trustedEndpointCredentialsSettings,
                IInitialPresenceAutoPublicationSettings initialPresenceAutoPublicationSettings,
                IExecutionContext executionContext)
        {
            // Always throws; callers must create user endpoints on this platform kind.
            throw new NotSupportedException("Application endpoints cannot be created on client collaboration platforms.");
        }
        #endregion
    }
}
