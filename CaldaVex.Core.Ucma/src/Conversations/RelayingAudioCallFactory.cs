using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Creates relaying calls from a local endpoint, a conversation or an existing wrapped call;
    /// all three paths need a non-empty call ID.
    /// </summary>
    internal sealed class RelayingAudioCallFactory : IRelayingAudioCallFactory
    {
        #region Methods

        /// <inheritdoc />
        public IRelayingAudioCall CreateRelayingAudioCall(string callId, IWrappedLocalEndpoint localEndpoint)
        {
            AssertionHelper.NotNullOrEmpty(callId, nameof(callId));
            AssertionHelper.NotNull(localEndpoint, nameof(localEndpoint));

            // Each call from an endpoint gets its own new conversation, created with empty strings
            // for both arguments.
            var conversation = localEndpoint.CreateConversation(string.Empty, string.Empty);
            var wrappedAudioCall = conversation.CreateAudioCall();

            return CreateRelayingAudioCall(callId, wrappedAudioCall);
        }

        /// <inheritdoc />
        public IRelayingAudioCall CreateRelayingAudioCall(string callId, IWrappedAudioCall wrappedAudioCall)
        {
            AssertionHelper.NotNullOrEmpty(callId, nameof(callId));
            AssertionHelper.NotNull(wrappedAudioCall, nameof(wrappedAudioCall));

            return new RelayingAudioCall(wrappedAudioCall, callId);
        }

        /// <inheritdoc />
        public IRelayingAudioCall CreateRelayingAudioCall(string callId, IWrappedConversation wrappedConversation)
        {
            AssertionHelper.NotNullOrEmpty(callId, nameof(callId));
            AssertionHelper.NotNull(wrappedConversation, nameof(wrappedConversation));

            // The new audio call belongs to the given conversation, so several calls may share one
            // conversation.
            var wrappedAudioCall = wrappedConversation.CreateAudioCall();

            return new RelayingAudioCall(wrappedAudioCall, callId);
        }

        #endregion Methods
    }
}
