/*
 * Creates a multiparty conversation archiver for a given conversation id.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IMultipartyConversationArchiverFactory
    {
        IMultipartyConversationArchiver CreateMultipartyConversationArchiver(string conversationId);
    }
}
