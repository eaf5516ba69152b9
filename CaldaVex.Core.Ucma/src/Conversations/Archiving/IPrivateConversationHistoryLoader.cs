using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Loads recent history for one remote user. The messageCount argument sets how many messages
    /// are wanted.
    /// </summary>
    public interface IPrivateConversationHistoryLoader
    {
        /// <summary>
        /// Gets the recent conversation history for this remote user.
        /// </summary>
        /// <param name="messageCount">The number of messages.</param>
        /// <returns>The recent conversation history.</returns>
        Task<IEnumerable<IMessage>> GetRecentConversationHistoryAsync(int messageCount);
    }
}
