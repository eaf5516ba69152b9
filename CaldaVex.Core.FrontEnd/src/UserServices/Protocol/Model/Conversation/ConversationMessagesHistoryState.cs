/*
 * States of a conversation's message history: disabled, synchronizing or loaded.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
    public enum ConversationMessagesHistoryState
    {
        HistoryDisabled,
        Synchronizing,
        HistoryLoaded
    }
}
