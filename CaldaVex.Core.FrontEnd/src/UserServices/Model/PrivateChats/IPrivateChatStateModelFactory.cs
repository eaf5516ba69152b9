namespace CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats
{
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

    /// <summary>
    /// Contract of <see cref="PrivateChatStateModelFactory"/>, as its callers use it.
    /// </summary>
    internal interface IPrivateChatStateModelFactory
    {
        /// <summary>
        /// Create private chat state model.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        /// <param name="conversationMessagesModel">The conversation messages model.</param>
        /// <returns>The result.</returns>
        IPrivateChatStateModel CreatePrivateChatStateModel(string chatId, IConversationMessagesModel conversationMessagesModel);
    }
}
