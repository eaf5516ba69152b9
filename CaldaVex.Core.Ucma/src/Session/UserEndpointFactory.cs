using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;


namespace CaldaVex.Core.Ucma.Session
{
	/// <summary>
	/// Represents a user endpoint factory.
	/// </summary>
	/// <typeparam name="TLocalEndpoint">
	/// The type that represents local endpoint instances.
	/// </typeparam>
	internal sealed class UserEndpointFactory<TLocalEndpoint, TGroupChatEndpoint> : ILocalEndpointFactory<TLocalEndpoint, TGroupChatEndpoint>
		where TLocalEndpoint : IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
		where TGroupChatEndpoint : IWrappedGroupChatEndpoint
	{
		/// <summary>
		/// The wrapped Collaboration Platform that will be used to create the endpoint.
		/// </summary>
		private readonly IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatform;

		/// <summary>
		/// The execution context to create the endpoint with.
		/// </summary>
		private readonly IExecutionContext executionContext;


		/// <summary>
		/// Initializes a new instance of the <see cref="UserEndpointFactory{TLocalEndpoint}"/> class.
		/// </summary>
		/// <param name="collaborationPlatform">
		/// The wrapped Collaboration Platform that will be used to create the endpoint.
		/// </param>
		/// <param name="executionContext">
		/// The execution context to create the endpoint with.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="collaborationPlatform"/> is <c>null</c>.
		/// --or--
		/// <paramref name="executionContext"/> is <c>null</c>.
		/// </exception>
		public UserEndpointFactory(IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatform, IExecutionContext executionContext)
		{
			AssertionHelper.NotNull(collaborationPlatform, "collaborationPlatform");
			AssertionHelper.NotNull(executionContext, "executionContext");

			// Both dependencies are stored only after both checks pass, so a failed construction
			// leaves no half-built factory.
			this.collaborationPlatform = collaborationPlatform;
			this.executionContext = executionContext;
		}


		/// <summary>
		/// Creates an endpoint with the specified the endpoint connection settings, credentials and presence settings.
		/// </summary>
		/// <param name="endpointConnectionSettings">
		/// The connection settings to use.
		/// </param>
		/// <param name="endpointCredentialsSettings">
		/// The credential settings to use.
		/// </param>
		/// <param name="initialPresenceAutoPublicationSettings">
		/// The first presence auto-publication settings to use.
		/// </param>
		/// <returns>
		/// The type that represents local endpoint instances.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="endpointConnectionSettings"/> is <c>null</c>.
		/// --or--
		/// <paramref name="endpointCredentialsSettings"/> is <c>null</c>.
		/// --or--
		/// <paramref name="initialPresenceAutoPublicationSettings"/> is <c>null</c>.
		/// </exception>
		public TLocalEndpoint CreateLocalEndpoint(IEndpointConnectionSettings endpointConnectionSettings, IEndpointCredentialsSettings endpointCredentialsSettings, IInitialPresenceAutoPublicationSettings initialPresenceAutoPublicationSettings)
		{
			// All three settings are checked before the platform is called, so a null argument
			// fails here rather than partway through endpoint creation.
			AssertionHelper.NotNull(endpointConnectionSettings, "endpointConnectionSettings");
			AssertionHelper.NotNull(endpointCredentialsSettings, "endpointCredentialsSettings");
			AssertionHelper.NotNull(initialPresenceAutoPublicationSettings, "initialPresenceAutoPublicationSettings");

			// The factory only checks arguments and forwards them; the execution context is fixed
			// at construction and shared by every endpoint this factory creates.
			return collaborationPlatform.CreateUserEndpoint(endpointConnectionSettings, endpointCredentialsSettings, initialPresenceAutoPublicationSettings, executionContext);
		}
	}
}
