/*
 * Creates a ComposingStateStrategy for a given conversation's aggregate state provider. Every
 * strategy it creates gets the counter bundle this factory received, so they all increment the
 * same counters.
 */
namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///     Represents a mechanism to create instances of composing state strategy instances.
    /// </summary>
    internal sealed class ComposingStateStrategyFactory : IComposingStateStrategyFactory
    {
        private readonly PerformanceCounterBundle counterBundle;

        public ComposingStateStrategyFactory(PerformanceCounterBundle counterBundle)
        {
            AssertionHelper.NotNull(counterBundle, "counterBundle");
            this.counterBundle = counterBundle;
        }

        /// <inheritdoc/>
        public IComposingStateStrategy CreateComposingStateStrategy(
            IPrivateConversationAggregateStateProvider privateConversationAggregateStateProvider)
        {
            AssertionHelper.NotNull(privateConversationAggregateStateProvider, "privateConversationAggregateStateProvider");
            // Each call returns a new strategy; the factory keeps no reference to the strategies
            // it creates.
            return new ComposingStateStrategy(privateConversationAggregateStateProvider, this.counterBundle);
        }
    }
}
