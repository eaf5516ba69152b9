using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
	/// <summary>
	/// Interface for a factory that can create <c>MessagingConversation</c> instances from an IM endpoint
	/// and a remote SIP URI.
	/// </summary>
	internal interface IPrivateInstantMessagingConversationFactory
	{
		/// <summary>
		/// Creates a new <c>MessagingConversation</c> instance.
		/// </summary>
		/// <param name="remoteUri">
		/// The raw SIP URI of the remote participant to create the conversation for.
		/// </param>
		/// <param name="localEndpoint">
		/// The local endpoint.
		/// </param>
		/// <param name="fileTransferCache">
		/// The inbound file transfer cache.
		/// </param>
		IPrivateConversationAggregate CreateInstantMessagingConversation(string remoteUri, IWrappedLocalEndpoint localEndpoint,
			IFileTransferCache fileTransferCache);
	}
}
