/*
 * Creates a remote composing-state strategy for one multiparty chat id, connected to a notifier
 * that raises composing-change events.
 */
namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal interface IMultipartyChatComposingStateStrategyFactory
    {
        IMultipartyChatRemoteComposingStateStrategy CreateComposingStateStrategy(
            string multipartyChatId,
            IMultipartyChatRemoteComposingStateNotifier notifier);
    }
}
