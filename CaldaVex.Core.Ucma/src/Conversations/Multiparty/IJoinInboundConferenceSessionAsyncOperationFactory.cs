/*
 * Builds the async operation that joins an inbound conference session for a multiparty chat. It
 * takes an event source for conversation state changes, the conversation, a state provider and the
 * chat id, and it yields InboundConferenceSessionJoinedStatus, either InLobby or Joined.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal interface IJoinInboundConferenceSessionAsyncOperationFactory
    {
        IAsyncOperation<InboundConferenceSessionJoinedStatus> CreateJoinInboundConferenceSessionAsyncOperation(
            IEventReceivalProvider<WrappedStateChangedEventArgs<WrappedConversationState>> eventReceivalProvider,
            IWrappedConversation conversation,
            IMultipartyConversationStateProvider multipartyConversationStateProvider,
            string multipartyChatId);
    }
}
