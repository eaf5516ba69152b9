/*
 * Creates history loaders for one remote user id, either for private conversation history or for
 * missed conversation history.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IPrivateConversationHistoryLoaderFactory
    {
        IPrivateConversationHistoryLoader CreatePrivateConversationHistoryLoader(string remoteUserId);

        IPrivateConversationHistoryLoader CreateMissedConversationHistoryLoader(string remoteUserId);
    }
}
