namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    /// <summary>
    /// Contains methods to create objects that implement <see cref="IAsyncOperation{T}"/> to notify whether a
    /// participant is composing in a multiparty chat.
    /// </summary>
    internal sealed class MultipartyChatNotifyComposingAsyncOperationFactory : IMultipartyChatNotifyComposingAsyncOperationFactory
    {
        private readonly MultipartyPerformanceCounterBundle performanceCounterBundle;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyChatNotifyComposingAsyncOperationFactory"/> class.
        /// </summary>
        /// <param name="performanceCounterBundle">
        /// The <see cref="MultipartyPerformanceCounterBundle"/> to use.
        /// </param>
        public MultipartyChatNotifyComposingAsyncOperationFactory(MultipartyPerformanceCounterBundle performanceCounterBundle)
        {
            // The name passed to the check is the type name rather than the parameter name.
            AssertionHelper.NotNull(performanceCounterBundle, nameof(MultipartyPerformanceCounterBundle));

            this.performanceCounterBundle = performanceCounterBundle;
        }

        /// <summary>
        /// Creates an <see cref="IAsyncOperation{T}"/> for notifying that a multiparty chat participant is composing.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        /// <param name="call">The local multiparty instant messaging call.</param>
        /// <returns>An <see cref="IAsyncOperation{T}"/> for notifying that a multiparty chat participant is composing.</returns>
        public IAsyncOperation<object> CreateNotifyComposingAsyncOperation(
            string multipartyChatId, IWrappedInstantMessagingCall call)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, nameof(multipartyChatId));
            AssertionHelper.NotNull(call, nameof(call));

            // A new operation is created on every call; operations are not reused or cached.
            return new MultipartyChatNotifyComposingAsyncOperation(multipartyChatId, call, this.performanceCounterBundle);
        }

        /// <summary>
        /// Creates an <see cref="IAsyncOperation{T}"/> for notifying that a multiparty chat participant is no longer composing.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        /// <param name="call">The local multiparty instant messaging call.</param>
        /// <returns>An <see cref="IAsyncOperation{T}"/> for notifying that a multiparty chat participant is no longer composing.</returns>
        public IAsyncOperation<object> CreateNotifyNotComposingAsyncOperation(
            string multipartyChatId, IWrappedInstantMessagingCall call)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, nameof(multipartyChatId));
            AssertionHelper.NotNull(call, nameof(call));

            // The composing and not-composing operations share one performance counter bundle, so
            // the local counter counts both directions.
            return new MultipartyChatNotifyNotComposingAsyncOperation(multipartyChatId, call, this.performanceCounterBundle);
        }
    }
}
