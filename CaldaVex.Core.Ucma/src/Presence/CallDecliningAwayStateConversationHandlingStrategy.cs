/*
 * Away-state strategy that reacts to going away in two steps. It switches the private conversation
 * manager to decline incoming instant messaging calls, then closes existing calls. On return it
 * switches declining back off. HandleAway and HandleReturn toggle the same manager flag, so each
 * return undoes the flag set by the preceding away.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Conversations.Private;

namespace CaldaVex.Core.Ucma.Presence
{
    internal sealed class CallDecliningAwayStateConversationHandlingStrategy : IAwayStateConversationHandlingStrategy
    {
        private readonly IPrivateConversationAggregateManager privateConversationAggregateManager;

        public CallDecliningAwayStateConversationHandlingStrategy(IPrivateConversationAggregateManager privateConversationAggreagAggregateManager)
        {
            AssertionHelper.NotNull(privateConversationAggreagAggregateManager, "privateConversationAggreagAggregateManager");

            this.privateConversationAggregateManager = privateConversationAggreagAggregateManager;
        }

        public void HandleAway()
        {
            Logger.Verbose("Handling away state transition in away-state conversation handling strategy by declining future incoming instant messaging calls and closing all existing and incoming calls.");
            // Declining is switched on before closing, so it is already in effect while existing
            // calls are being closed.
            this.privateConversationAggregateManager.SetDeclineIncomingInstantMessagingCalls(true);
            this.privateConversationAggregateManager.CloseAllExistingCalls(true);
        }

        public void HandleReturn()
        {
            Logger.Verbose("Handling return from away state in away-state conversation handling strategy by accepting future incoming instant messaging calls.");
            // Only the decline flag is reset; calls closed while away stay closed.
            this.privateConversationAggregateManager.SetDeclineIncomingInstantMessagingCalls(false);
        }
    }
}
