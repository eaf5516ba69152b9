using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Archiver for a one-to-one conversation. It can also return messages that have not yet been
    /// written.
    /// </summary>
    public interface IPrivateConversationArchiver : IConversationArchiver
    {
        /// <summary>
        /// Gets the unarchived messages.
        /// </summary>
        /// <returns>The unarchived messages.</returns>
        Task<IEnumerable<IMessage>> GetUnarchivedMessagesAsync();
    }
}
