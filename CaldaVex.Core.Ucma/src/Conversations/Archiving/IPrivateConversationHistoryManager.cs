using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Provides a history manager for recent conversations.
    /// </summary>
    public interface IPrivateConversationHistoryManager : IConversationHistoryManager
    {
        /// <summary>
        /// Gets the recent conversation history for this remote user.
        /// </summary>
        /// <param name="messageCount">The number of messages.</param>
        /// <returns>The recent conversation history.</returns>
        Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(int messageCount);
    }
}
