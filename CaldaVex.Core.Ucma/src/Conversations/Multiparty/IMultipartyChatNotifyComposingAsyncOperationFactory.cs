/*
 * Builds async operations that send the local user's composing or not-composing state over an
 * instant messaging call in a named multiparty chat. Both operations are typed to yield object, so
 * they report completion rather than a value.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal interface IMultipartyChatNotifyComposingAsyncOperationFactory
    {
        IAsyncOperation<object> CreateNotifyComposingAsyncOperation(
            string multipartyChatId,
            IWrappedInstantMessagingCall call);

        IAsyncOperation<object> CreateNotifyNotComposingAsyncOperation(
            string multipartyChatId,
            IWrappedInstantMessagingCall call);
    }
}
