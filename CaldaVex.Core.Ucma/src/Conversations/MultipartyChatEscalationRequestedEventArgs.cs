using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Parameters for an event raised to request multiparty chat escalation should occur.
    /// </summary>
    public class MultipartyChatEscalationRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs the event args.
        /// </summary>
        /// <param name="conversation">The conversation being escalated.</param>
        /// <param name="remoteUserId">The user ID of the user asking for escalation.</param>
        public MultipartyChatEscalationRequestedEventArgs(IWrappedConversation conversation, string remoteUserId)
        {
            // Both values are checked up front, so handlers can rely on a conversation and a
            // non-empty remote user ID.
            AssertionHelper.NotNull(conversation, "conversation");
            AssertionHelper.NotNullOrEmpty(remoteUserId, "remoteUserId");
            this.Conversation = conversation;
            RemoteUserId = remoteUserId;
        }

        /// <summary>
        /// The remote user ID of the user asking for escalation.
        /// </summary>
        public string RemoteUserId { get; }

        /// <summary>
        /// The UCMA conversation being escalated.
        /// </summary>
        public IWrappedConversation Conversation { get; }
    }
}
