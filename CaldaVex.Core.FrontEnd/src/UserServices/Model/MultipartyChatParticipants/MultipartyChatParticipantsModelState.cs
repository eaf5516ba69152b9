namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    /// <summary>
    /// States of a multiparty chat participants model: Initial, then Initialized or Disabled; Disposed is terminal.
    /// </summary>
    internal enum MultipartyChatParticipantsModelState
    {
        /// <summary>
        /// The model has not been initialized.
        /// </summary>
        Initial,

        /// <summary>
        /// The model has been initialized and tracks the participants.
        /// </summary>
        Initialized,

        /// <summary>
        /// The model does not track participants.
        /// </summary>
        Disabled,

        /// <summary>
        /// The model has been disposed.
        /// </summary>
        Disposed,
    }
}
