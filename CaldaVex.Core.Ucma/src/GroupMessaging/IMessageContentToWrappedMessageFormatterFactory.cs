using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface implemented by a factory that can create message formatters.
	/// </summary>
	internal interface IMessageContentToWrappedMessageFormatterFactory
	{
		/// <summary>
		/// Creates a message formatter that converts a message content into a wrapped formatted message.
		/// </summary>
		/// <param name="formattedOutboundChatMessageFactory">
		/// A factory that can create formatted outbound chat messages.
		/// </param>
		/// <param name="chatRoomSummaryResolvers">
		/// A collection of chat room summary resolvers that can be used for obtaining chat room summaries.
		/// </param>
		/// <returns>
		/// A message formatter that converts a message content data into a wrapped formatted message.
		/// </returns>
		IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage> CreateMessageFormatter(
			IWrappedFormattedOutboundChatMessageFactory formattedOutboundChatMessageFactory,
			IEnumerable<IWrappedChatRoomSummaryResolver> chatRoomSummaryResolvers);
	}
}
