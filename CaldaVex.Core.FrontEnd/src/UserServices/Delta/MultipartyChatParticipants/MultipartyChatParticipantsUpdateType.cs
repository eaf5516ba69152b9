namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChatParticipants
{
    /// <summary>
    /// The different type of updates required for the <see cref="Organizer"/>
    /// And the <see cref="Model.MultipartyChatParticipants.MultipartyChatParticipantsModel"/>.
    /// Update and Revert only require the updated properties of the model
    /// that changed, so the <see cref="Organizer"/> kept track of the
    /// changed properties that needed update.
    /// </summary>
    internal enum MultipartyChatParticipantsUpdateType
    {
        /// <summary>
        /// Participant join or leave state.
        /// </summary>
        ParticipantState,
        /// <summary>
        /// The participant's active modalities, tracked apart from state so each can be updated or
        /// reverted alone.
        /// </summary>
        ParticipantActiveModalities
    }
}
