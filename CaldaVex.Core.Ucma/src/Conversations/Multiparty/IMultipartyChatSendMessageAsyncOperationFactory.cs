/*
 * Builds the async operation that sends message content over a multiparty chat's instant messaging
 * call and yields the sent IMessage, using an ordering id provider for that message.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal interface IMultipartyChatSendMessageAsyncOperationFactory
    {
        IAsyncOperation<IMessage> CreateSendMessageAsyncOperation(
            string multipartyChatId,
            IWrappedInstantMessagingCall call,
            IMessageContent messageContent,
            IOrderingIdProvider messageOrderingIdProvider);
    }
}
