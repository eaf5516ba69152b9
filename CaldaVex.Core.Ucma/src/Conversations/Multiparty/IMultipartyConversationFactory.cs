/*
 * Creates a multiparty conversation for a chat id and subject, bound to a wrapped local endpoint.
 */
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal interface IMultipartyConversationFactory
    {
        IMultipartyConversation CreateMultipartyConversation(string multipartyChatId, string subject, IWrappedLocalEndpoint localEndpoint);
    }
}
