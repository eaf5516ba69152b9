namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    using static CaldaVex.Core.Common.Logging.Logger;

    /// <summary>
    /// Operation to notify that a participant in a multiparty chat is no longer composing.
    /// </summary>
    internal sealed class MultipartyChatNotifyNotComposingAsyncOperation : AbstractAsyncOperation<object>
    {
        private readonly string multipartyChatId;
        private readonly IWrappedInstantMessagingCall wrappedInstantMessagingCall;
        private readonly MultipartyPerformanceCounterBundle performanceCounterBundle;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyChatNotifyNotComposingAsyncOperation"/> class to
        /// notify that a multiparty chat participant is no longer composing.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        /// <param name="wrappedInstantMessagingCall">The local multiparty instant messaging call.</param>
        /// <param name="performanceCounterBundle">The <see cref="MultipartyPerformanceCounterBundle"/> to use.</param>
        public MultipartyChatNotifyNotComposingAsyncOperation(string multipartyChatId, IWrappedInstantMessagingCall wrappedInstantMessagingCall, MultipartyPerformanceCounterBundle performanceCounterBundle)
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
            // The shared local counter is incremented whether the state goes to composing or to
            // idle.
            Verbose("Changing multiparty composing state to idle in multiparty '{0}'.", this.multipartyChatId);

            this.performanceCounterBundle.LocalMultipartyComposingStateChangesCounter.Increment(1);
            // The state is set synchronously, and the operation completes right after the property
            // is assigned.
            this.wrappedInstantMessagingCall.Flow.LocalComposingState = WrappedComposingState.Idle;
            // There is no meaningful result; null only signals completion.
            this.CompleteWithResult(null);
        }
    }
}
