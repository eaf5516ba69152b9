using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Provides a data structure that encapsulates state information about a multiparty conversation that
    /// has been successfully joined.
    /// </summary>
    internal sealed class MultipartyConversationJoinedStateMetadata
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyConversationJoinedStateMetadata" /> class.
        /// </summary>
        /// <param name="multipartyChatParticipants">
        /// A list of all of the participants that are present
        /// in the conversation on the join.
        /// </param>
        public MultipartyConversationJoinedStateMetadata(
            IEnumerable<MultipartyChatParticipant> multipartyChatParticipants)
        {
            // Only the reference is checked; empty sequences are allowed, and so are null
            // elements.
            AssertionHelper.NotNull(multipartyChatParticipants, nameof(multipartyChatParticipants));

            // The sequence is stored as given and is not copied, so a lazy or mutable source is
            // read again on each enumeration, including by ToString.
            this.MultipartyChatParticipants = multipartyChatParticipants;
        }

        /// <summary>
        /// Gets a list of all of the participants that were present in the conversation on the join.
        /// </summary>
        public IEnumerable<MultipartyChatParticipant> MultipartyChatParticipants { get; }

        /// <summary>
        /// Gets a string representation of the multiparty chat metadata.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // The participants are joined with each element's own ToString, so an empty list
            // renders as empty quotes.
            return
                "[Multiparty Conversation Joined State Metadata: " +
                    $"Multiparty Chat Participants='{string.Join(", ", this.MultipartyChatParticipants)}']";
        }
    }
}
