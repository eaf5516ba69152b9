/*
 * Builds a conversation messages delta by checking that both the messages model and the private
 * chat state collection are non-null and handing them to a new ConversationMessagesDelta.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    /// <summary>
    /// Implementation of <see cref="IConversationMessagesDeltaFactory"/>.
    /// </summary>
    internal sealed class ConversationMessagesDeltaFactory : IConversationMessagesDeltaFactory
    {
        #region Implementation of the IConversationMessagesDeltaFactory

        /// <see cref="IConversationMessagesDeltaFactory.CreateConversationMessagesDelta"/>.
        public IConversationMessagesDelta CreateConversationMessagesDelta(IConversationMessagesModel conversationMessagesModel, IPrivateChatStateModelCollection privateConversationStateModelCollection)
        {
            AssertionHelper.NotNull(conversationMessagesModel, "conversationMessagesModel");
            AssertionHelper.NotNull(privateConversationStateModelCollection, "privateConversationStateModelCollection");
            // Each call creates a separate delta; the factory keeps no state, so nothing is shared
            // or cached between calls.
            return new ConversationMessagesDelta(conversationMessagesModel, privateConversationStateModelCollection);
        }
        #endregion
    }
}
