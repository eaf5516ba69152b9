using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Interface for a factory that can create GroupSession objects.
	/// </summary>
	internal interface IGroupSessionFactory
	{
		/// <summary>
		/// Creates a new GroupSession from a wrapped ChatRoomSession.
		/// </summary>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="chatRoomSession">The chat room session.</param>
		/// <param name="localUserResolver">A dependency resolver to resolve the local user's SIP address.</param>
		/// <param name="serverTimeOffsetHelper">Server time offset helper for adjusting time properties of outgoing messages.</param>
		/// <param name="messageLengthLimitManager">Message body length limit manager.</param>
		/// <param name="outboundMessageFormatter">The message formatter for outbound messages.</param>
		/// <param name="messageReceivalProvider">The message receipt event provider.</param>
		/// <param name="asyncOperationBuffer">A buffer object used for queueing join and leave asynchronous operations.</param>
		/// <param name="messageOrderingIdProvider">Message ordering Id provider.</param>
		/// <param name="environmentName">The environment name.</param>
		/// <returns>The managed chat room.</returns>
		IGroupSession CreateGroupSession(
			string groupId,
			IWrappedChatRoomSession chatRoomSession,
			IDependencyResolver<string> localUserResolver,
			IServerTimeOffsetHelper serverTimeOffsetHelper,
			IMessageLengthLimitManager messageLengthLimitManager,
			IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage> outboundMessageFormatter,
			IEventReceivalProvider<ReceivedMessageEventData> messageReceivalProvider,
			ISimpleAsyncOperationBuffer asyncOperationBuffer,
			IOrderingIdProvider messageOrderingIdProvider,
			string environmentName);
	}
}
