using System;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Factory for instances of <see cref="IAsyncOperation{IMessage}"/> that can be used to send a message in an existing group.
	/// </summary>
	internal sealed class SendMessageAsyncOperationFactory :
		ISendMessageAsyncOperationFactory
	{
		/// <summary>
		/// Creates an operation instance to send a message in the given chatroom.
		/// </summary>
		/// <param name="chatRoomSession">The chatroom to send the message in.</param>
		/// <param name="formattedOutboundChatMessage">The outbound chat message.</param>
		/// <param name="timeout">The timeout for the send message operation.</param>
		/// <param name="localUserId">The ID of the local user.</param>
		/// <param name="messagereceiptProvider">The provider used to receive message confirmation.</param>
		/// <returns>The operation instance.</returns>
		public IAsyncOperation<IMessage> CreateOperation(IWrappedChatRoomSession chatRoomSession, IWrappedFormattedOutboundChatMessage formattedOutboundChatMessage, TimeSpan timeout, string localUserId, IEventReceivalProvider<ReceivedMessageEventData> messagereceiptProvider)
		{
			// The timeout is not validated here and is passed straight on to the operation's base
			// class.
			AssertionHelper.NotNull(chatRoomSession, "chatRoomSession");
			AssertionHelper.NotNull(formattedOutboundChatMessage, "formattedOutboundChatMessage");
			AssertionHelper.NotNull(localUserId, "localUserId");
			AssertionHelper.NotNull(messagereceiptProvider, "messagereceiptProvider");

			// A new operation is created on every call; the caller must start it, and it
			// subscribes to messages only once processing begins.
			return new SendMessageAsyncOperation(chatRoomSession, formattedOutboundChatMessage, timeout, localUserId, messagereceiptProvider);
		}
	}
}
