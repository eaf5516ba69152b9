namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats
{
    /// <summary>
    /// The different type of updates required for the <see cref="Organizer"/>
    /// And the <see cref="Model.MultipartyChats.MultipartyChatModel"/>.
    /// Update and Revert only require the updated properties of the model
    /// that changed, so the <see cref="Organizer"/> kept track of the
    /// changed properties that needed update.
    /// </summary>
    internal enum MultipartyChatUpdateType
    {
        /// <summary>
        /// Each value maps to one sendable update through the multiparty chat delta utilities.
        /// </summary>
        MultipartyStateUpdate,
        /// <summary>
        /// The chat subject changed.
        /// </summary>
        SubjectUpdate,
        /// <summary>
        /// The participant count changed.
        /// </summary>
        ParticipantCountUpdate,
        /// <summary>
        /// The active modalities changed.
        /// </summary>
        ActiveModalitiesUpdate
    }
}
