namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    using static CaldaVex.Core.Common.Logging.Logger;

    /// <summary>
    /// async operation to notify that a participant in a multiparty chat is composing.
    /// </summary>
    internal sealed class MultipartyChatNotifyComposingAsyncOperation : AbstractAsyncOperation<object>
    {
        private readonly string multipartyChatId;
        private readonly IWrappedInstantMessagingCall wrappedInstantMessagingCall;
        private readonly MultipartyPerformanceCounterBundle performanceCounterBundle;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyChatNotifyComposingAsyncOperation"/> class to
        /// notify that a multiparty chat participant is composing.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        /// <param name="wrappedInstantMessagingCall">The local multiparty instant messaging call.</param>
        /// <param name="performanceCounterBundle">The multiparty performance counter bundle to use.</param>
        public MultipartyChatNotifyComposingAsyncOperation(string multipartyChatId, IWrappedInstantMessagingCall wrappedInstantMessagingCall, MultipartyPerformanceCounterBundle performanceCounterBundle)
        {
            AssertionHelper.NotNullOrEmpty(multipartyChatId, nameof(multipartyChatId));
            AssertionHelper.NotNull(wrappedInstantMessagingCall, nameof(wrappedInstantMessagingCall));
            AssertionHelper.NotNull(performanceCounterBundle, nameof(performanceCounterBundle));

            this.multipartyChatId = multipartyChatId;
            this.wrappedInstantMessagingCall = wrappedInstantMessagingCall;
            this.performanceCounterBundle = performanceCounterBundle;
        }

        /// <summary>
        /// Does the actual work of processing the request of this async operation. This implementation sets
        /// the local composing state on the instant messaging flow owned by the wrapped instant messaging
        /// call.
        /// </summary>
        protected override void DoProcess()
        {
            // Mirrors the not-composing operation and differs only in the state that is set.
            Verbose("Changing multiparty composing state to composing in multiparty '{0}'.", this.multipartyChatId);

            // Counted before the flow is touched, so a failing assignment still counts as a
            // change.
            this.performanceCounterBundle.LocalMultipartyComposingStateChangesCounter.Increment(1);
            this.wrappedInstantMessagingCall.Flow.LocalComposingState = WrappedComposingState.Composing;
            // Completes immediately after setting the state; no acknowledgement from the remote
            // side is awaited.
            this.CompleteWithResult(null);
        }
    }
}
