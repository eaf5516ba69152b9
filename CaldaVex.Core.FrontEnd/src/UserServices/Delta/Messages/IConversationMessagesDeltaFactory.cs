/*
 * Builds a conversation messages delta from a conversation messages model, handing it the private
 * chat state model collection as a second input.
 */
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    internal interface IConversationMessagesDeltaFactory
    {
        IConversationMessagesDelta CreateConversationMessagesDelta(IConversationMessagesModel conversationMessagesModel, IPrivateChatStateModelCollection privateConversationStateModelCollection);
    }
}
