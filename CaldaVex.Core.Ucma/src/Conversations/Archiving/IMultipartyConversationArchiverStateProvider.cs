using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Archiving state for a group chat: the remote participants, the conference URI and any custom
    /// subject.
    /// </summary>
    internal interface IMultipartyConversationArchiverStateProvider : IConversationArchiverStateProvider
    {
        IEnumerable<string> RemoteUserIds { get; }

        string ConferenceUri { get; set; }

        /// <summary>
        /// A subject set by hand. It is kept apart from the conference URI.
        /// </summary>
        string CustomSubject { get; set; }

        /// <summary>
        /// Gives the display name stored when the remote participant was added.
        /// </summary>
        string GetRemoteParticipantDisplayName(string remoteUserId);

        /// <summary>
        /// Adds a remote participant.
        /// </summary>
        /// <param name="remoteUserId">The remote participant's id.</param>
        /// <param name="remoteUserDisplayName">The remote participant's display name.</param>
        void AddRemoteParticipant(string remoteUserId, string remoteUserDisplayName);
    }
}
