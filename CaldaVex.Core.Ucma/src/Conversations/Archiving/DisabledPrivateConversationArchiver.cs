/*
 * No-op private archiver: the void methods do nothing and FlushAsync completes immediately.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Collaboration.Model.Messages;
    using Common.Utilities;

    internal sealed class DisabledPrivateConversationArchiver : IPrivateConversationArchiver
    {
        #region methods

        public void Dispose()
        {
        }

        public void ArchiveMessage(IMessage message)
        {
        }

        public void SetAllMessagesAsNotMissed()
        {
        }

        public void SetNewMessagesAsMissed()
        {
        }

        public Task FlushAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Never waits on anything: the returned task is already complete and holds whatever
        /// CreateEnumerable builds when given no arguments.
        /// </summary>
        public Task<IEnumerable<IMessage>> GetUnarchivedMessagesAsync()
        {
            return Task.FromResult(EnumerableUtilities.CreateEnumerable<IMessage>());
        }

        #endregion
    }
}
