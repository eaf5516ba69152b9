using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface for a factory that can create objects that perform a send-message operation.
	/// </summary>
	internal interface ISendMessageAsyncOperationFactory
	{
		/// <summary>
		/// Creates an async operation that performs a send-message operation.
		/// </summary>
		/// <param name="chatRoomSession">
		/// The chat room session.
		/// </param>
		/// <param name="formattedOutboundChatMessage">
		/// The formatted outbound chat message to send.
		/// </param>
		/// <param name="timeout">
		/// The maximum amount of time to wait for acknowledgement that the receiver received the message.
		/// </param>
		/// <param name="localUserId">
		/// The SIP URI of the local participant (me), for matching sent messages with received message receipts.
		/// </param>
		/// <param name="messagereceiptProvider">An object that relays when message receipts are received.</param>
		/// <returns>
		/// An async operation that performs a send-message operation.
		/// </returns>
		IAsyncOperation<IMessage> CreateOperation(
			IWrappedChatRoomSession chatRoomSession,
			IWrappedFormattedOutboundChatMessage formattedOutboundChatMessage,
			TimeSpan timeout,
			string localUserId,
			IEventReceivalProvider<ReceivedMessageEventData> messagereceiptProvider);
	}
}
