using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Carries the private conversation that a multiparty one was started from, plus an optional
    /// subject.
    /// </summary>
    internal sealed class RemoteEscalationMetadata
    {
        /// <summary>
        /// The originator ID must be neither null nor empty. The subject is stored unchecked and
        /// may be null.
        /// </summary>
        public RemoteEscalationMetadata( string originatorPrivateConversationId, string subject )
        {
            AssertionHelper.NotNullOrEmpty( originatorPrivateConversationId, nameof( originatorPrivateConversationId ) );
            this.OriginatorPrivateConversationId = originatorPrivateConversationId;
            this.Subject = subject;
        }

        public string OriginatorPrivateConversationId { get; }

        /// <summary>
        /// Gets an optional human-readable series of characters to identify the conversation.
        /// </summary>
        /// <remarks>
        /// The subject matches the functionality for subjects as defined in RFC 3261.
        /// </remarks>
        public string Subject { get; }
    }
}
