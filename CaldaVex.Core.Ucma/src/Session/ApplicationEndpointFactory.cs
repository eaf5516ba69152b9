namespace CaldaVex.Core.Ucma.Session
{
    using System;

    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

    /// <summary>
    /// A local endpoint factory for application endpoints.
    /// </summary>
    /// <typeparam name="TLocalEndpoint">
    /// The type of the local endpoint that will eventually be obtained.
    /// </typeparam>
    /// <typeparam name="TGroupChatEndpoint">
    /// The type of group chat endpoint associated with the local endpoint.
    /// </typeparam>
    internal sealed class ApplicationEndpointFactory
        <TLocalEndpoint, TGroupChatEndpoint> :
        ILocalEndpointFactory<TLocalEndpoint, TGroupChatEndpoint>
        where TLocalEndpoint : IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
        where TGroupChatEndpoint : IWrappedGroupChatEndpoint
    {
        /// <summary>
        /// The collaboration platform to use with application endpoints.
        /// </summary>
        private readonly IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatform;

        /// <summary>
        /// The execution context to use with application endpoints.
        /// </summary>
        private readonly IExecutionContext executionContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationEndpointFactory{TLocalEndpoint,TGroupChatEndpoint}"/>
        /// class.
        /// </summary>
        /// <param name="collaborationPlatform">The collaboration platform to use for application endpoints.</param>
        /// <param name="executionContext">The execution context to use for application endpoints.</param>
        /// <exception cref="NotSupportedException">
        /// Thrown when the collaboration platform cannot create application endpoints.
        /// </exception>
        public ApplicationEndpointFactory(
            IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatform,
            IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(collaborationPlatform, nameof(collaborationPlatform));
            AssertionHelper.NotNull(executionContext, nameof(executionContext));

            // Checked once here so CreateLocalEndpoint never calls a platform unable to create
            // application endpoints.
            if (!collaborationPlatform.CanCreateApplicationEndpoints)
            {
                throw new NotSupportedException("Application endpoints cannot be created by the given collaboration " +
                    "platform.");
            }

            this.collaborationPlatform = collaborationPlatform;
            this.executionContext = executionContext;
        }

        /// <inheritdoc/>
        public TLocalEndpoint CreateLocalEndpoint(
            IEndpointConnectionSettings endpointConnectionSettings,
            IEndpointCredentialsSettings endpointCredentialsSettings,
            IInitialPresenceAutoPublicationSettings initialPresenceAutoPublicationSettings)
        {
            AssertionHelper.NotNull(endpointConnectionSettings, nameof(endpointConnectionSettings));
            AssertionHelper.NotNull(endpointCredentialsSettings, nameof(endpointCredentialsSettings));
            AssertionHelper.NotNull(
                initialPresenceAutoPublicationSettings,
                nameof(initialPresenceAutoPublicationSettings));

            // Application endpoints need trusted credentials; any other credentials type is
            // rejected before reaching the platform.
            if (!(endpointCredentialsSettings is TrustedEndpointCredentialsSettings trustedCredentials))
            {
                throw new ArgumentException(
                    "Cannot create application endpoints with untrusted credentials.");
            }

            return this.collaborationPlatform.CreateApplicationEndpoint(
                endpointConnectionSettings,
                trustedCredentials,
                initialPresenceAutoPublicationSettings,
                this.executionContext);
        }
    }
}
