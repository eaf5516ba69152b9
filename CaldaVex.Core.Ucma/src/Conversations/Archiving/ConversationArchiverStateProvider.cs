using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// This class represents a conversation archiver state provider for multiparty conversations.
    /// </summary>
    internal sealed class MultipartyConversationArchiverStateProvider
        : AbstractConversationArchiverStateProvider, IMultipartyConversationArchiverStateProvider
    {
        /// <summary> The participant display names by their ids. </summary>
        private readonly ConcurrentDictionary<string, string> participantDisplayNamesById;

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="multipartyChatId">The chat identifier.</param>
        /// <param name="localUserId">The local user identifier.</param>
        /// <param name="counterBundle">The counter bundle to record performance metrics.</param>
        public MultipartyConversationArchiverStateProvider(
            string multipartyChatId, string localUserId, PerformanceCounterBundle counterBundle)
            : base(multipartyChatId, localUserId, counterBundle)
        {
            // Participant ids are compared without regard to case, so ids differing only in case
            // share one entry and one display name.
            participantDisplayNamesById =
                new ConcurrentDictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets or sets the conference URI.
        /// </summary>
        public string ConferenceUri { get; set; }

        /// <summary>
        /// Gets or sets the custom subject.
        /// </summary>
        public string CustomSubject { get; set; }

        /// <summary>
        /// Gets the remote user identifiers of participants.
        /// </summary>
        /// <returns>The remote user identifiers of participants.</returns>
        public IEnumerable<string> RemoteUserIds
        {
            // This is a live view of the concurrent dictionary's keys; participants added later
            // show up on the next enumeration.
            get { return participantDisplayNamesById.Keys; }
        }

        /// <summary>
        /// Gets the display name for the specified remote user.
        /// </summary>
        /// <param name="remoteUserId">The remote user identifier.</param>
        /// <returns>The display name, or <see langword="null"/> if one has not been defined.</returns>
        public string GetRemoteParticipantDisplayName(string remoteUserId)
        {
            // An unknown id gives null instead of throwing, so callers must handle a participant
            // with no name.
            return
                participantDisplayNamesById.TryGetValue(remoteUserId, out var participantDisplayName)
                    ? participantDisplayName
                    : null;
        }

        /// <summary>
        /// Adds a participant to the conversation.
        /// </summary>
        /// <param name="remoteUserId">The remote user identifier.</param>
        /// <param name="remoteUserDisplayName">The remote user display name.</param>
        public void AddRemoteParticipant(string remoteUserId, string remoteUserDisplayName)
        {
            // A later empty or null name never overwrites a known one; the first add stores the
            // given name even when it is empty, and a later non-empty name replaces it.
            participantDisplayNamesById.AddOrUpdate(
                remoteUserId,
                remoteUserDisplayName,
                (key, oldValue) => string.IsNullOrEmpty(remoteUserDisplayName) ? oldValue : remoteUserDisplayName);
        }
    }

    /// <summary>
    /// This class represents a conversation archiver state provider for private conversations.
    /// </summary>
    internal sealed class PrivateConversationArchiverStateProvider
        : AbstractConversationArchiverStateProvider, IPrivateConversationArchiverStateProvider
    {
        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="remoteUserId">The identifier of the remote user.</param>
        /// <param name="localUserId">The identifier of the local user.</param>
        /// <param name="counterBundle">The counter bundle to record performance metrics.</param>
        public PrivateConversationArchiverStateProvider(
            string remoteUserId, string localUserId, PerformanceCounterBundle counterBundle)
            : base(remoteUserId, localUserId, counterBundle)
        {
        }

        /// <summary>
        /// Gets the remote user identifier.
        /// </summary>
        /// <returns>The remote user identifier.</returns>
        public string RemoteUserId
        {
            // For a private conversation the conversation id passed to the base class is the
            // remote user id.
            get { return ConversationId; }
        }

        /// <summary>
        /// Gets the messages to archive.
        /// </summary>
        /// <returns>The messages to archive.</returns>
        public IEnumerable<IMessage> GetMessages()
        {
            // The copy is taken under the shared state lock so that stored and missed messages
            // come from one consistent snapshot.
            lock (StateLock)
            {
                // ToList materializes the result before the lock is released; a deferred Concat
                // would be enumerated later without the lock.
                return Messages.Concat(MissedMessages).ToList();
            }
        }
    }
}
