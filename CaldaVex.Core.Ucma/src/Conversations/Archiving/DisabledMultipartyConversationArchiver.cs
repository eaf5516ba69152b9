/*
 * No-op multiparty archiver: every method ignores its arguments, and FlushAsync returns an already
 * completed task so a caller awaiting a flush continues at once.
 */
namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    using System.Threading.Tasks;
    using Collaboration.Model.Messages;

    internal sealed class DisabledMultipartyConversationArchiver : IMultipartyConversationArchiver
    {
        #region methods

        public void Dispose()
        {
        }

        /// <summary>
        /// Messages passed here are dropped, not kept for later archiving.
        /// </summary>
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

        public void AddOrUpdateParticipant(string participantId, string participantDisplayName)
        {
        }

        public void UpdateConversationProperties(string conferenceUri, string subject)
        {
        }

        #endregion
    }
}
