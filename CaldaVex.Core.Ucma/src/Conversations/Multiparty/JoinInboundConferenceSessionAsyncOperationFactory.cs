namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;

    /// <summary>
    /// Contains methods to create objects that implement <see cref="JoinInboundConferenceSessionAsyncOperation"/>.
    /// </summary>
    internal sealed class JoinInboundConferenceSessionAsyncOperationFactory : IJoinInboundConferenceSessionAsyncOperationFactory
    {
        /// <summary>
        /// Creates a <see cref="IAsyncOperation{T}"/> to join a conference session.
        /// </summary>
        /// <param name="eventReceivalProvider">
        /// The object to use to check for events raised by the specified
        /// <paramref name="conversation"/>.
        /// </param>
        /// <param name="conversation">The conversation to monitor for state changes.</param>
        /// <param name="multipartyConversationStateProvider">
        /// The multiparty conversation state provider to update with our join result.
        /// </param>
        /// <param name="multipartyChatId">The ID of the multiparty chat that contains <paramref name="conversation"/></param>
        /// <returns>
        /// A <see cref="IAsyncOperation{T}"/> for the provided parameters.
        /// </returns>
        public IAsyncOperation<InboundConferenceSessionJoinedStatus> CreateJoinInboundConferenceSessionAsyncOperation(
            IEventReceivalProvider<WrappedStateChangedEventArgs<WrappedConversationState>> eventReceivalProvider,
            IWrappedConversation conversation,
            IMultipartyConversationStateProvider multipartyConversationStateProvider,
            string multipartyChatId)
        {
            AssertionHelper.NotNull(eventReceivalProvider, nameof(eventReceivalProvider));
            AssertionHelper.NotNull(conversation, nameof(conversation));
            AssertionHelper.NotNull(multipartyConversationStateProvider, nameof(multipartyConversationStateProvider));
            AssertionHelper.NotNullOrEmpty(multipartyChatId, nameof(multipartyChatId));

            // The arguments are checked twice, once here and again in the constructor, so a bad
            // argument fails here before the operation is constructed.
            return new JoinInboundConferenceSessionAsyncOperation(eventReceivalProvider, conversation, multipartyConversationStateProvider, multipartyChatId);
        }
    }
}
