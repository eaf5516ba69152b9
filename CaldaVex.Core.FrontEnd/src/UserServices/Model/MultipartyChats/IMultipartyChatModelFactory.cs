namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats
{

    /// <summary>
    /// Contract of <see cref="MultipartyChatModelFactory"/>, as its callers use it.
    /// </summary>
    internal interface IMultipartyChatModelFactory
    {
        /// <summary>
        /// Create multiparty chat model.
        /// </summary>
        /// <param name="multipartyId">The multiparty id.</param>
        /// <param name="connectorMultipartyChatId">The connector multiparty chat id.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="multipartyChatParticipantsModel">The multiparty chat participants model.</param>
        /// <param name="activeModalities">The active modalities.</param>
        /// <returns>The result.</returns>
        IMultipartyChatModel CreateMultipartyChatModel(string multipartyId, string connectorMultipartyChatId, string subject, CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants.IMultipartyChatParticipantsModel multipartyChatParticipantsModel, CaldaVex.Core.Collaboration.Connectors.SupportedChatModalities activeModalities);
    }
}
