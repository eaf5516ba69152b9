using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// <see cref="EventArgs"/> class for lobby participant attendance changed events raised when
    /// participants have arrived in the meeting lobby on the Skype for Business Server.
    /// </summary>
    public sealed class WrappedLobbyParticipantAttendanceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedLobbyParticipantAttendanceChangedEventArgs"/> class.
        /// </summary>
        /// <param name="added">A collection of participants that have been added to the lobby.</param>
        /// <param name="removed">A collection of participants that have been removed from the lobby, along with the reasons for removal.</param>
        public WrappedLobbyParticipantAttendanceChangedEventArgs(IEnumerable<IWrappedConversationParticipant> added, IDictionary<IWrappedConversationParticipant, WrappedLobbyRemovalReason> removed)
        {
            // Neither collection is checked, so an event may carry null instead of an empty
            // collection for either side.
            this.Added = added;
            // The dictionary is keyed by participant, so each removed participant appears at most
            // once with a single removal reason.
            this.Removed = removed;
        }

        /// <summary>
        /// Gets the collection of participants that have been added to the lobby.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> instance that contains the participants that have been added to the lobby.
        /// </value>
        public IEnumerable<IWrappedConversationParticipant> Added { get; }

        /// <summary>
        /// Gets the collection of participants that have been removed from the lobby, along with the reasons for removal.
        /// </summary>
        /// <value>
        /// An <see cref="IDictionary{TKey, TValue}"/> instance of participants that have been removed from the lobby,
        /// along with the reasons for removal.
        /// </value>
        public IDictionary<IWrappedConversationParticipant, WrappedLobbyRemovalReason> Removed { get; }
    }
}
