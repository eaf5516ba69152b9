/*
 * Creates the notify-composing and notify-not-composing operations for a private conversation.
 * Every operation created here shares the counter bundle given to the constructor. The aggregate
 * state provider is supplied on each call, so one factory can serve many conversations.
 */
namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///     Represents a mechanism to create composing state async operations.
    /// </summary>
    internal sealed class ComposingStateAsyncOperationFactory : IComposingStateAsyncOperationFactory
    {
        private readonly PerformanceCounterBundle performanceCounterBundle;

        public ComposingStateAsyncOperationFactory(PerformanceCounterBundle performanceCounterBundle)
        {
            AssertionHelper.NotNull(performanceCounterBundle, "performanceCounterBundle");
            this.performanceCounterBundle = performanceCounterBundle;
        }

        /// <inheritdoc/>
        public IAsyncOperation<object> CreateNotifyComposingAsyncOperation(
            IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider)
        {
            AssertionHelper.NotNull(privateConversationAggregateStateProvider, "privateConversationAggregateStateProvider");
            // Each call builds a new operation object; nothing is cached between calls.
            return new NotifyComposingAsyncOperation(
                privateConversationAggregateStateProvider, 
                this.performanceCounterBundle);
        }

        /// <inheritdoc/>
        public IAsyncOperation<object> CreateNotifyNotComposingAsyncOperation(
            IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider)
        {
            AssertionHelper.NotNull(privateConversationAggregateStateProvider, "privateConversationAggregateStateProvider");
            // The inputs are the same as for the composing variant; only the operation type
            // differs.
            return new NotifyNotComposingAsyncOperation(
                privateConversationAggregateStateProvider,
                this.performanceCounterBundle);
        }
    }
}
