/*
 * Builds async operations that send composing or not-composing notifications for a private
 * conversation. Both take its aggregate state provider and are typed to yield object.
 */
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal interface IComposingStateAsyncOperationFactory
    {
        IAsyncOperation<object> CreateNotifyComposingAsyncOperation(IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider);

        IAsyncOperation<object> CreateNotifyNotComposingAsyncOperation(IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider);
    }
}
