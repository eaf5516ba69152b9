/*
 * Creates new conversation ids and derives a second id from an existing one.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IConversationIdUtilities
    {
        string CreateConversationId();

        string GetDerivedConversationId(string conversationId);
    }
}
