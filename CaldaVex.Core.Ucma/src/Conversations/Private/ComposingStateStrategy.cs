/*
 * Turns a remote party's composing-state change on an instant messaging call into a boolean and
 * forwards it to the conversation's aggregate state provider. Every change is logged and counted
 * first. Composing maps to true and Idle to false. Any other value is logged as a warning and
 * dropped, and the provider is not notified.
 */
namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    /// <summary>
    /// Represents a mechanism to handle changes to composing state.
    /// </summary>
    internal sealed class ComposingStateStrategy : IComposingStateStrategy
    {
        private readonly IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider;
        private readonly PerformanceCounterBundle counterBundle;

        public ComposingStateStrategy(
            IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider,
            PerformanceCounterBundle counterBundle)
        {
            AssertionHelper.NotNull(privateConversationAggregateStateProvider, "privateConversationAggregateStateProvider");
            AssertionHelper.NotNull(counterBundle, "counterBundle");

            this.privateConversationAggregateStateProvider = privateConversationAggregateStateProvider;
            this.counterBundle = counterBundle;
        }

        /// <inheritdoc/>
        public void HandleRemoteComposingStateChange(
            IWrappedInstantMessagingCall instantMessagingCall,
            WrappedComposingState wrappedComposingState)
        {
            // Only the call is checked; the state is an enum value, which the switch below
            // handles.
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");

            var remoteUserId = this.privateConversationAggregateStateProvider.RemoteUserId;
            Logger.Verbose(
                "Handling change of remote composing state in call '{0}' to '{1}' in conversation with remote user '{2}'.", 
                instantMessagingCall.CallId, 
                wrappedComposingState, 
                remoteUserId);
            // The counter is incremented before the switch, so unrecognized values are also
            // counted as changes.
            this.counterBundle.RemotePrivateComposingStateChangesCounter.Increment();
            
            // Both handled cases assign this variable and the default case returns, so it is
            // definitely assigned at its use below.
            bool transformedAreUserComposing;
            switch (wrappedComposingState)
            {
                case WrappedComposingState.Composing:
                    transformedAreUserComposing = true;
                    break;
                case WrappedComposingState.Idle:
                    transformedAreUserComposing = false;
                    break;
                default:
                    Logger.Warn(
                        "Could not handle unrecognized composing state value '{0}' in call '{1}' in conversation with remote user '{2}'.",
                        wrappedComposingState,
                        instantMessagingCall.CallId,
                        remoteUserId);
                    return;
            }

            // This line is reached only for Composing or Idle.
            this.privateConversationAggregateStateProvider.HandleRemoteComposingStateChanged(
                instantMessagingCall, 
                transformedAreUserComposing);
        }
    }
}
