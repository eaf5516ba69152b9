/*
 * Immutable holder for the reason a multiparty conversation ended, with a ToString that prints
 * that reason for logging.
 */
using CaldaVex.Core.Collaboration.Connectors;

using ArgumentNullException = System.ArgumentNullException;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal sealed class MultipartyConversationEndedStateMetadata
    {
        /// <summary>
        /// No validation is done, so any enum value, including an undefined one, is stored as
        /// given.
        /// </summary>
        public MultipartyConversationEndedStateMetadata( MultipartyChatEndedReason endedReason )
        {
            this.EndedReason = endedReason;
        }

        public MultipartyChatEndedReason EndedReason { get; }

        public override string ToString()
        {
            return string.Format( "[Multiparty Conversation Ended State Metadata: Ended Reason='{0}']", this.EndedReason );
        }
    }
}
