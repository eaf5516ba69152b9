namespace CaldaVex.Core.FrontEnd.UserServices.Model.GroupParticipants
{
    /// <summary>
    /// Describes the states of a <see cref="GroupParticipantsModel"/>.
    /// </summary>
    internal enum GroupParticipantsModelState
    {
        /// <summary>
        /// The model has not yet been initialized.
        /// </summary>
        Initial,
        /// <summary>
        /// Waiting to be initialized with aliases.
        /// </summary>
        AwaitingAliases,
        /// <summary>
        /// The model has been initialized.
        /// </summary>
        Initialized,
        /// <summary>
        /// The model has been disposed.
        /// </summary>
        Disposed,
    }
}
