namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats
{

    /// <summary>
    /// Contract of <see cref="MultipartyChatModelCollection"/>, as its callers use it.
    /// </summary>
    internal interface IMultipartyChatModelCollection : IModelCollection<IMultipartyChatModel>
    {
        /// <summary>
        /// Create multiparty chat.
        /// </summary>
        /// <param name="userIds">The user ids.</param>
        /// <param name="subject">The subject.</param>
        void CreateMultipartyChat(System.Collections.Generic.IEnumerable<string> userIds, string subject);

        /// <summary>
        /// Create multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat id.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="userIds">The user ids.</param>
        void CreateMultipartyChat(string multipartyChatId, string subject, System.Collections.Generic.IEnumerable<string> userIds);

        /// <summary>
        /// Join multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat id.</param>
        void JoinMultipartyChat(string multipartyChatId);

        /// <summary>
        /// Escalate multiparty chat.
        /// </summary>
        /// <param name="privateChatId">The private chat id.</param>
        /// <param name="multipartyChatId">The multiparty chat id.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="participantsIds">The participants ids.</param>
        void EscalateMultipartyChat(string privateChatId, string multipartyChatId, string subject, System.Collections.Generic.IEnumerable<string> participantsIds);

        /// <summary>
        /// Close multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat id.</param>
        void CloseMultipartyChat(string multipartyChatId);

        /// <summary>
        /// Remove multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The multiparty chat id.</param>
        void RemoveMultipartyChat(string multipartyChatId);
    }
}
