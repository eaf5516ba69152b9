/*
 * Away-state strategy that asks the private conversation manager to close every existing call when
 * the user goes away, and does nothing on return. Unlike the declining strategy, it leaves future
 * incoming instant messaging calls alone.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Conversations.Private;

namespace CaldaVex.Core.Ucma.Presence
{
    internal sealed class CallClosingAwayStateConversationHandlingStrategy : IAwayStateConversationHandlingStrategy
    {
        private readonly IPrivateConversationAggregateManager privateConversationAggregateManager;

        public CallClosingAwayStateConversationHandlingStrategy(IPrivateConversationAggregateManager privateConversationAggreagAggregateManager)
        {
            AssertionHelper.NotNull(privateConversationAggreagAggregateManager, "privateConversationAggreagAggregateManager");

            this.privateConversationAggregateManager = privateConversationAggreagAggregateManager;
        }

        public void HandleAway()
        {
            Logger.Verbose("Handling away state transition in away-state conversation handling strategy by closing all existing calls.");
            // The false argument sets this apart from the declining strategy, which passes true
            // after switching declining on.
            this.privateConversationAggregateManager.CloseAllExistingCalls(false);
        }

        public void HandleReturn()
        {
            Logger.Verbose("Handling return from away state in away-state conversation handling strategy by taking no action.");
        }
    }
}
