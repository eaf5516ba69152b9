namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Describes the states of a <see cref="ConversationMessagesModel"/>.
    /// </summary>
    public enum ConversationMessagesModelState
    {
        /// <summary>
        /// The model has not been initialized.
        /// </summary>
        Initial,

        /// <summary>
        /// The model that is waiting for history to become available currently has history disabled.
        /// </summary>
        HistoryDisabled,

        /// <summary>
        /// The model has been initialized and is waiting for messages to be retrieved.
        /// </summary>
        WaitingForHistoryAvailable,

        /// <summary>
        /// The model is in the process of retrieving history.
        /// </summary>
        LoadingInitialHistory,

        /// <summary>
        /// The model is in the process of synchronizing messages that where missed.
        /// </summary>
        Synchronizing,

        /// <summary>
        /// The model has loaded the maximum number of historical messages.
        /// </summary>
        HistoryLoaded,

        /// <summary>
        /// The model has been disposed.
        /// </summary>
        Disposed,
    }
}
