using System.Collections.Generic;

namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    /// <summary>
    /// An interface for performing utiliy operations on conversation indicies.
    /// </summary>
    public interface IConversationIndexUtilities
    {
        /// <summary>
        /// Create a conversation index of just the Root Node.
        /// </summary>
        /// <returns>The Byte Array representing the Conversation Index.</returns>
        IEnumerable<byte> CreateConversationIndex();

        /// <summary>
        /// Given an input message's conversation index, create a conversation index for reply to it.
        /// </summary>
        /// <param name="conversationIndex">The conversation index to generate the reply conversation index from.</param>
        /// <returns>The Conversation Index.</returns>
        IEnumerable<byte> CreateDerivedConversationIndex(IEnumerable<byte> conversationIndex);

        /// <summary>
        /// Check to see if the specified conversation index is valid.
        /// </summary>
        /// <param name="conversationIndex">The conversation index to validate.</param>
        /// <returns>True if valid, otherwise false.</returns>
        bool IsConversationIndexValid(IEnumerable<byte> conversationIndex);
    }
}
