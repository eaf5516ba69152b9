/*
 * Builds private chat state models for the collection, handing each one the shared connector, the
 * given conversation messages model and TimestampProvider.Instance.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    internal sealed class PrivateChatStateModelFactory : IPrivateChatStateModelFactory
    {
        private readonly IConnector connector;

        public PrivateChatStateModelFactory(IConnector connector)
        {
            AssertionHelper.NotNull(connector, nameof(connector));

            this.connector = connector;
        }

        public IPrivateChatStateModel CreatePrivateChatStateModel(string chatId, IConversationMessagesModel conversationMessagesModel)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));

            // Only the chat ID is asserted; the conversation messages model is passed on as given.
            return new PrivateChatStateModel(
                chatId,
                this.connector,
                conversationMessagesModel,
                TimestampProvider.Instance);
        }
    }
}
