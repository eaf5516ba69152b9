using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate a change in the collection of participants that are present in a conversation.
    /// </summary>
    public sealed class WrappedParticipantAttendanceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedParticipantAttendanceChangedEventArgs"/> class.
        /// </summary>
        /// <param name="added">An <see cref="IEnumerable{T}"/> that contains the participants that were added to the conversation.</param>
        /// <param name="removed">An <see cref="IEnumerable{T}"/> that contains the participants that were removed from the conversation.</param>
        /// <param name="participantCount">An <see cref="Int32"/> that reports the number of
        /// connected participants in the conference that was determined during the most recent
        /// roster notification.</param>
        public WrappedParticipantAttendanceChangedEventArgs(IEnumerable<IWrappedConversationParticipant> added, IEnumerable<IWrappedConversationParticipant> removed, int? participantCount)
        {
            // The collections are not checked, so either may be null rather than empty.
            this.Added = added;
            this.Removed = removed;
            // The count is nullable; null means no count was reported, which is not the same as
            // zero participants.
            this.ParticipantCount = participantCount;
        }

        /// <summary>
        /// Gets the collection of participants that were added to the conversation.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> instance that contains the participants that were added to the conversation.
        /// </value>
        public IEnumerable<IWrappedConversationParticipant> Added { get; }

        /// <summary>
        /// Gets the collection of participants that were removed from the conversation.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> instance that contains the participants that were removed from the conversation.
        /// </value>
        public IEnumerable<IWrappedConversationParticipant> Removed { get; }

        /// <summary>
        /// Gets a <see cref="int"/> that reports the number of connected participants in the conference that was determined during
        /// the most recent roster notification.
        /// </summary>
        public int? ParticipantCount { get; }
    }
}
