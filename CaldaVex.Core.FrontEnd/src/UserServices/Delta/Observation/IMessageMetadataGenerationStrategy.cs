namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

    /// <summary>
    /// Contract of <see cref="MessageSnippetMessageMetadataGenerationStrategy"/>, as its callers use it.
    /// </summary>
    public interface IMessageMetadataGenerationStrategy
    {
        /// <summary>
        /// Get chat state message metadata.
        /// </summary>
        /// <param name="messageContent">The message content.</param>
        /// <param name="chatId">The chat id.</param>
        /// <returns>The result.</returns>
        IEnumerable<IUnreadMessageMetadata> GetChatStateMessageMetadata(IMessageContent messageContent, string chatId);

        /// <summary>
        /// Get unread count message metadata.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="chatId">The chat id.</param>
        /// <returns>The result.</returns>
        IEnumerable<IUnreadMessageMetadata> GetUnreadCountMessageMetadata(IMessage message, string chatId);
    }
}
