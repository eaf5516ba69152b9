/*
 * Creates a composing-state strategy for a private conversation from its aggregate state provider.
 */
namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal interface IComposingStateStrategyFactory
    {
        IComposingStateStrategy CreateComposingStateStrategy(IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider);
    }
}
