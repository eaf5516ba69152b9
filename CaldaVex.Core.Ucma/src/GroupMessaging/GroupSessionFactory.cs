using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging
{
	/// <summary>
	/// Factory for instances of <see cref="IGroupSession"/>.
	/// </summary>
	internal sealed class GroupSessionFactory :
		IGroupSessionFactory
	{
		/// <summary>
		/// One bundle is held for the factory's lifetime and handed to every session it creates.
		/// </summary>
		private readonly PerformanceCounterBundle counterBundle;
		private readonly IGroupMetadataBuilder groupMetadataBuilder;
		private readonly IRtfPreferringInboundMessageFormatterFactory rtfPreferringInboundMessageFormatterFactory;
		private readonly ISendMessageAsyncOperationFactory sendMessageAsyncOperationFactory;

		/// <summary>
		/// Initialises a new instance of the <see cref="GroupSessionFactory"/> class.
		/// </summary>
		/// <param name="counterBundle">Performance counter bundle.</param>
		/// <param name="rtfPreferringInboundMessageFormatterFactory">Inbound-message formatter factory.</param>
		public GroupSessionFactory(PerformanceCounterBundle counterBundle, IRtfPreferringInboundMessageFormatterFactory rtfPreferringInboundMessageFormatterFactory)
		{
			AssertionHelper.NotNull(counterBundle, "counterBundle");
			AssertionHelper.NotNull(rtfPreferringInboundMessageFormatterFactory, "rtfPreferringInboundMessageFormatterFactory");

			this.counterBundle = counterBundle;
			this.rtfPreferringInboundMessageFormatterFactory = rtfPreferringInboundMessageFormatterFactory;
			// Built here rather than injected, so every session from this factory shares the same
			// builder and operation factory.
			groupMetadataBuilder = new GroupMetadataBuilder();
			sendMessageAsyncOperationFactory = new SendMessageAsyncOperationFactory();
		}

		#region Implementation of IGroupSessionFactory

		/// <summary>
		/// Creates a new instance of the <see cref="IGroupSession"/> class.
		/// </summary>
		/// <param name="groupId">The ID of the group.</param>
		/// <param name="chatRoomSession">The managed UCMA chat room session for the group.</param>
		/// <param name="localUserResolver">The resolver for the local user ID.</param>
		/// <param name="serverTimeOffsetHelper">The server time offset helper.</param>
		/// <param name="messageLengthLimitManager">The message length limit manager.</param>
		/// <param name="outboundMessageFormatter">The outbound message formatter.</param>
		/// <param name="messageReceivalProvider">The provider of events for received messages.</param>
		/// <param name="asyncOperationBuffer">The asynchronous operation buffer for dispatching connector events.</param>
		/// <param name="messageOrderingIdProvider">The provider of ordering IDs for processing incoming message events.</param>
		/// <param name="environmentName">The environment name.</param>
		/// <returns>The new instance.</returns>
		public IGroupSession CreateGroupSession(string groupId, IWrappedChatRoomSession chatRoomSession, IDependencyResolver<string> localUserResolver, IServerTimeOffsetHelper serverTimeOffsetHelper, IMessageLengthLimitManager messageLengthLimitManager, IMessageFormatter<MessageData, IWrappedFormattedOutboundChatMessage> outboundMessageFormatter, IEventReceivalProvider<ReceivedMessageEventData> messageReceivalProvider, ISimpleAsyncOperationBuffer asyncOperationBuffer, IOrderingIdProvider messageOrderingIdProvider, string environmentName)
		{
			// groupId and environmentName are not checked here and are passed through as given,
			// even when null.
			AssertionHelper.NotNull(chatRoomSession, "chatRoomSession");
			AssertionHelper.NotNull(localUserResolver, "localUserResolver");
			AssertionHelper.NotNull(serverTimeOffsetHelper, "serverTimeOffsetHelper");
			AssertionHelper.NotNull(messageLengthLimitManager, "messageLengthLimitManager");
			AssertionHelper.NotNull(outboundMessageFormatter, "outboundMessageFormatter");
			AssertionHelper.NotNull(messageReceivalProvider, "messageReceivalProvider");
			AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
			AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");

			// Each session gets its own inbound formatter, created for its group ID, while the
			// counter bundle, metadata builder and operation factory are shared.
			return new GroupSession(chatRoomSession, localUserResolver, serverTimeOffsetHelper, counterBundle, messageLengthLimitManager, rtfPreferringInboundMessageFormatterFactory.CreateRtfPreferringInboundMessageFormatter(groupId), outboundMessageFormatter, messageReceivalProvider, groupMetadataBuilder, groupId, asyncOperationBuffer, sendMessageAsyncOperationFactory, messageOrderingIdProvider, environmentName);
		}

		#endregion
	}
}
