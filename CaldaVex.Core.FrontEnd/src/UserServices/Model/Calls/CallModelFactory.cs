/*
 * Builds CallModel instances for the call collection, handing each the connector held here; all
 * four IDs must be non-null and non-empty, while the chat type is passed through unchecked.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
	using CaldaVex.Core.Collaboration.Connectors;
	using CaldaVex.Core.Collaboration.Model;
	using CaldaVex.Core.Common.Runtime;

	internal sealed class CallModelFactory : ICallModelFactory
	{
		private readonly IConnector connector;

		public CallModelFactory(IConnector connector)
		{
			AssertionHelper.NotNull(connector, "connector");

			this.connector = connector;
		}

		public ICallModel CreateCallModel(string id, string connectorCallId, string chatId, string connectorChatId, ChatType chatType)
		{
			AssertionHelper.NotNullOrEmpty(connectorChatId, "connectorChatId");
			AssertionHelper.NotNullOrEmpty(chatId, "chatId");
			AssertionHelper.NotNullOrEmpty(connectorCallId, "connectorCallId");
			AssertionHelper.NotNullOrEmpty(id, "id");

			// CallModel takes chatId before connectorCallId, the reverse of this method's
			// parameter order.
			return new CallModel(
				id,
				chatId,
				connectorCallId,
				connectorChatId,
				chatType,
				this.connector);
		}
	}
}
