namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;

    using static CaldaVex.Core.Common.Logging.Logger;

    /// <summary>
    /// A strategy for handling composing state changes of remote participants.
    /// </summary>
    internal sealed class EnabledMultipartyChatRemoteComposingStateStrategy : IMultipartyChatRemoteComposingStateStrategy
    {
        /// <summary>
        /// Fixed for this instance's lifetime; one strategy serves exactly one multiparty chat.
        /// </summary>
        private readonly string multipartyChatId;
        private readonly IMultipartyChatRemoteComposingStateNotifier composingStateNotifier;
        private readonly MultipartyPerformanceCounterBundle performanceCounterBundle;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnabledMultipartyChatRemoteComposingStateStrategy"/> class.
        /// </summary>
        /// <param name="performanceCounterBundle">The performance counters to use.</param>
        /// <param name="multipartyChatId">The ID of the multiparty chat for which composing state is being handled.</param>
        /// <param name="composingStateNotifier">The notifier to use for raising remote composing state change events.</param>
        public EnabledMultipartyChatRemoteComposingStateStrategy(
            MultipartyPerformanceCounterBundle performanceCounterBundle, string multipartyChatId, IMultipartyChatRemoteComposingStateNotifier composingStateNotifier)
        {
            // The bundle is used on every change, so it is checked once here instead of on each
            // event.
            AssertionHelper.NotNull(performanceCounterBundle, "performanceCounterBundle");
            AssertionHelper.NotNullOrEmpty(multipartyChatId, "multipartyChatId");
            AssertionHelper.NotNull(composingStateNotifier, "composingStateNotifier");

            this.performanceCounterBundle = performanceCounterBundle;
            this.multipartyChatId = multipartyChatId;
            this.composingStateNotifier = composingStateNotifier;
        }

        // PUBLIC METHODS //////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Handles a change of composing state state for a remote participant in a multiparty chat.
        /// </summary>
        /// <param name="remoteUserId">The identifier of the remote user.</param>
        /// <param name="wrappedComposingState">Whether the remote participant is composing.</param>
        public void HandleRemoteComposingStateChange(string remoteUserId, WrappedComposingState wrappedComposingState)
        {
            // Checked before the counter is incremented, so rejected calls are not counted.
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");

            Verbose("Handling change of remote composing state of remote user '{0}' in multiparty '{1}' to '{2}'.", remoteUserId, this.multipartyChatId, wrappedComposingState);

            // Counted before the state is checked, so unrecognized values are counted too even
            // though they are not forwarded.
            this.performanceCounterBundle.RemoteMultipartyComposingStateChangesCounter.Increment(1);

            bool isComposing;

            // Only Composing and Idle map to a boolean; every other value returns early below.
            switch (wrappedComposingState)
            {
                case WrappedComposingState.Composing:
                    isComposing = true;
                    break;

                case WrappedComposingState.Idle:
                    isComposing = false;
                    break;

                default:
                    // An unknown state is logged and dropped rather than thrown, so it cannot
                    // fault the caller delivering remote events.
                    Warn(
                        "Could not handle unrecognized composing state value {0} for user {1} in multiparty chat with " +
                        "ID '{2}'.",
                        wrappedComposingState,
                        remoteUserId,
                        this.multipartyChatId);
                    // The notifier is never called for an unrecognized state.
                    return;
            }

            // Paranoid normalization
            string normalizedMultipartyId = ChatIdHelper.NormalizeAndValidate(this.multipartyChatId, ChatType.Multiparty);
            // The remote user ID is validated as a private chat ID, so it must have the form of a
            // one-to-one chat ID.
            string normalizedRemoteUserId = ChatIdHelper.NormalizeAndValidate(remoteUserId, ChatType.Private);

            // Both IDs are passed in normalized form, so subscribers can compare them directly
            // with IDs held elsewhere.
            this.composingStateNotifier.HandleRemoteComposingStateChanged(
                normalizedMultipartyId, normalizedRemoteUserId, isComposing);
        }
    }
}
