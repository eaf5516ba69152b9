namespace CaldaVex.Core.Ucma.Runtime
{
    /// <summary>
    /// The conversation messages saving and loading mode.
    /// </summary>
    public enum ConversationHistoryMode
    {
        /// <summary>
        /// No messages are to be saved and no messages are to be loaded.
        /// </summary>
        None,

        /// <summary>
        /// Messages are to be saved to the server persistent chat pool if (and only if) the peer is connected to UCMA or the peer sent a multiparty invite while online.
        /// </summary>
        Saving,

        /// <summary>
        /// In addition to being saved, messages are to be loaded from the server persistent chat pool as the conversation/app instance is initialized.  Due to implementation limitations, this setting also enables saving.
        /// </summary>
        SavingAndLoading
    }
}
