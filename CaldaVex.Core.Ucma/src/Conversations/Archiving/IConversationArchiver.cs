using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Provides archiving facilities for a conversation.
    /// </summary>
    public interface IConversationArchiver
    {
        /// <summary>
        /// Sets all messages as not missed.
        /// </summary>
        void SetAllMessagesAsNotMissed();

        /// <summary>
        /// Sets all new messages as missed.
        /// </summary>
        void SetNewMessagesAsMissed();

        /// <summary>
        /// Disposes the archiver, freeing any resources.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Archives a message.
        /// </summary>
        /// <param name="message">The message to archive.</param>
        void ArchiveMessage(IMessage message);

        /// <summary>
        /// Flushes the conversation to disk.
        /// </summary>
        /// <returns>A task representing the flush operation.</returns>
        Task FlushAsync();
    }
}
