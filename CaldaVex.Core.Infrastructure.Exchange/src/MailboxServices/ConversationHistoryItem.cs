namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    using System.Collections.Generic;

    /// <summary>
    /// An item that came out of the conversation history folder.
    /// </summary>
    public sealed class ConversationHistoryItem : AbstractConversationItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationHistoryItem" /> class.
        /// </summary>
        /// <param name="id">The ID of the conversation item</param>
        /// <param name="conversationIndex">The conversation index as a byte array.</param>
        /// <param name="conversationXml">The conversation XML.</param>
        public ConversationHistoryItem(string id, IEnumerable<byte> conversationIndex, string conversationXml)
            : base(id, conversationIndex, conversationXml)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationHistoryItem" /> class.
        /// </summary>
        /// <param name="toAddresses">The collection of to addresses.</param>
        /// <param name="fromAddress">The from address.</param>
        /// <param name="subject">The subject of the email.</param>
        /// <param name="conversationIndex">The conversation index as a byte array.</param>
        /// <param name="conversationXml">The conversation XML.</param>
        /// <param name="body">Body of the conversation.</param>
        /// <param name="isIncoming">If true, the request is incoming; if false, the request is outgoing.</param>
        /// <param name="previewMessage">Message to use as the preview in Outlook over the requested conversation.</param>
        /// <param name="remoteUserIds">The user ids of remote participants; will be populated for received chats and sent chats initiated from an existing one.</param>
        /// <param name="chatType">The type of chat participation between participants in this chat.</param>
        public ConversationHistoryItem(IEnumerable<EmailAddressDetails> toAddresses, EmailAddressDetails fromAddress, string subject, string body,
                                       IEnumerable<byte> conversationIndex, string conversationXml, bool isIncoming, string previewMessage, IEnumerable<string> remoteUserIds,
                                       ArchivedConversationType chatType, string conferenceUri)
            : base(toAddresses, fromAddress, subject, body, conversationIndex, conversationXml, isIncoming, previewMessage, remoteUserIds, chatType, conferenceUri)
        {
        }
    }
}
