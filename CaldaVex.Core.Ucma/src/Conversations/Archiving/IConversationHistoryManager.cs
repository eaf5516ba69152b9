using System;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Provides a history manager for Lync conversations.
    /// </summary>
    public interface IConversationHistoryManager : IDisposable
    {
        /// <summary>
        /// Archives a message.
        /// </summary>
        /// <param name="message">The message to archive.</param>
        void ArchiveMessage(IMessage message);

        /// <summary>
        /// Sets all messages as not missed.
        /// </summary>
        void SetAllMessagesAsNotMissed();

        /// <summary>
        /// Sets all new messages as missed.
        /// </summary>
        void SetNewMessagesAsMissed();
    }
}
