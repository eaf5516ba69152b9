using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Provides a structure for packaging data associated with an
    /// <see cref="CollaborationEvents.MultipartyChatParticipantAttendanceChanged" /> event.
    /// </summary>
    internal sealed class MultipartyChatParticipantAttendanceChangedData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyChatParticipantAttendanceChangedData" /> class.
        /// </summary>
        /// <param name="participantId">The ID of the participant for whom the attendance has changed.</param>
        /// <param name="newParticipantState">The new state of the participant.</param>
        public MultipartyChatParticipantAttendanceChangedData(
            string participantId,
            MultipartyChatParticipantState newParticipantState)
        {
            // The ID must be non-empty so that an event can always be matched to a participant.
            AssertionHelper.NotNullOrEmpty(participantId, nameof(participantId));
            
            this.ParticipantId = participantId;
            // The state is an enum and is not checked, so any value, including one outside the
            // defined members, is stored as given.
            this.NewParticipantState = newParticipantState;
        }

        /// <summary>
		/// Gets the ID of the participant for whom the attendance has changed.
		/// </summary>
        public string ParticipantId { get; }
    
        /// <summary>
        /// Gets the new state of the participant.
        /// </summary>
        public MultipartyChatParticipantState NewParticipantState { get; }
    }
}
