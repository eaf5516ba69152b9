using System;
using System.Linq;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Resolver for the outbound message formatter.
	/// </summary>
	internal sealed class OutboundMessageFormatterResolver<TGroupChatEndpoint> :
		AbstractDependencyResolver<IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage>>
		where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
	{
		/// <summary>
		/// Resolved later: the formatter is only published once this resolver reports that the
		/// endpoint collection is available.
		/// </summary>
		private readonly IDependencyResolver<IGroupChatEndpointCollection<TGroupChatEndpoint>> groupChatEndpointCollectionResolver;
		private readonly IWrappedFormattedOutboundChatMessageFactory formattedOutboundChatMessageFactory;
		private readonly IMessageContentToWrappedMessageFormatterFactory collaborationToWrappedMessageFormatterFactory;

		/// <summary>
		/// Initialises a new instance of the <see cref="OutboundMessageFormatterResolver{TGroupChatEndpoint}"/> class.
		/// </summary>
		/// <param name="groupChatEndpointCollectionResolver">Resolver for the group chat endpoint collection.</param>
		/// <param name="formattedOutboundChatMessageFactory">Formatted outbound chat message factory.</param>
		/// <param name="collaborationToWrappedMessageFormatterFactory">Collaboration-to-wrapped message formatter factory.</param>
		public OutboundMessageFormatterResolver(IDependencyResolver<IGroupChatEndpointCollection<TGroupChatEndpoint>> groupChatEndpointCollectionResolver, IWrappedFormattedOutboundChatMessageFactory formattedOutboundChatMessageFactory, IMessageContentToWrappedMessageFormatterFactory collaborationToWrappedMessageFormatterFactory)
		{
			AssertionHelper.NotNull(groupChatEndpointCollectionResolver, "groupChatEndpointCollectionResolver");
			AssertionHelper.NotNull(formattedOutboundChatMessageFactory, "formattedOutboundChatMessageFactory");
			AssertionHelper.NotNull(collaborationToWrappedMessageFormatterFactory, "collaborationToWrappedMessageFormatterFactory");

			this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
			this.formattedOutboundChatMessageFactory = formattedOutboundChatMessageFactory;
			this.collaborationToWrappedMessageFormatterFactory = collaborationToWrappedMessageFormatterFactory;

			// Subscribed in the constructor and never removed, so this resolver lives as long as
			// the endpoint collection resolver.
			this.groupChatEndpointCollectionResolver.DependencyAvailable += OnGroupChatEndpointCollectionResolved;
		}

		/// <summary>
		/// Handles availability of a dependent group chat endpoint.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="eventArgs">Event arguments.</param>
		private void OnGroupChatEndpointCollectionResolved(object sender, EventArgs eventArgs)
		{
			Logger.Verbose("Handling availability of group chat endpoint by publishing outbound message formatter availability.");

			// Get the chat room summary resolvers of all endpoints in the endpoint collection.
			var chatRoomSummaryResolvers = groupChatEndpointCollectionResolver.Dependency.GetEndpoints().Select(gce => gce.ChatRoomSummaryResolver);
			// Each availability event builds a fresh formatter over the current endpoints and
			// replaces the published Dependency.
			Dependency = collaborationToWrappedMessageFormatterFactory.CreateMessageFormatter(formattedOutboundChatMessageFactory, chatRoomSummaryResolvers);
		}
	}
}
