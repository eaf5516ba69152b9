namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Contains methods which create <see cref="IMultipartyChatRemoteComposingStateStrategy"/> implementation
    /// instances for activated multiparty chats.
    /// </summary>
    internal sealed class MultipartyChatComposingStateStrategyFactory : IMultipartyChatComposingStateStrategyFactory
    {
        private readonly bool isComposingStateEnabled;
        private readonly MultipartyPerformanceCounterBundle performanceCounterBundle;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyChatComposingStateStrategyFactory"/> class.
        /// </summary>
        /// <param name="isComposingStateEnabled">
        /// Whether multiparty composing state handling will be enabled for newly-activated multiparty instant messaging
        /// calls or not.
        /// </param>
        /// <param name="performanceCounterBundle">
        /// The multiparty performance counter bundle to be passed to constructed
        /// <see cref="IMultipartyChatRemoteComposingStateStrategy"/> implementations.
        /// </param>
        public MultipartyChatComposingStateStrategyFactory(
            bool isComposingStateEnabled, MultipartyPerformanceCounterBundle performanceCounterBundle)
        {
            AssertionHelper.NotNull(performanceCounterBundle, "performanceCounterBundle");

            this.performanceCounterBundle = performanceCounterBundle;
            this.isComposingStateEnabled = isComposingStateEnabled;
        }

        /// <summary>
        /// Creates an <see cref="IMultipartyChatRemoteComposingStateStrategy"/> implementation to be used for a
        /// newly-activated multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat being monitored.</param>
        /// <param name="notifier">
        /// The <see cref="IMultipartyChatRemoteComposingStateNotifier"/> implementation to use for notifying remote
        /// composing state changes.
        /// </param>
        /// <returns>
        /// An <see cref="IMultipartyChatRemoteComposingStateStrategy"/> implementation.
        /// </returns>
        public IMultipartyChatRemoteComposingStateStrategy CreateComposingStateStrategy(
            string multipartyChatId, IMultipartyChatRemoteComposingStateNotifier notifier)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, nameof(multipartyChatId));
            AssertionHelper.NotNull(notifier, nameof(notifier));

            // The enabled strategy is built first even when it ends up unused, so its constructor
            // arguments are validated in both modes.
            var enabledStrategy = new EnabledMultipartyChatRemoteComposingStateStrategy(
                this.performanceCounterBundle,
                multipartyChatId,
                notifier);

            // The setting is fixed at construction, so every chat activated by this factory gets
            // the same behaviour.
            if (!this.isComposingStateEnabled)
            {
                // The disabled strategy ignores the chat ID and notifier.
                var disabledStrategy = new DisabledMultipartyChatComposingStateStrategy();
                return disabledStrategy;
            }

            return enabledStrategy;
        }
    }
}
