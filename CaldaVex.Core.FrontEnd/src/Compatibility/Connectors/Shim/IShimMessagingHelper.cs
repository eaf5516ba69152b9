/*
 * Covers the chat-request, composing, messaging and file-transfer calls of the legacy IConnector
 * with matching signatures, and adds by-name variants for sending messages and stories. It also
 * converts new-model history and search results into compatibility-model types. ChatEventAdded
 * comes from IShimHelper, and the helper is disposable.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.FrontEnd.Compatibility.Model;
using CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Search;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public interface IShimMessagingHelper : IShimHelper, IDisposable
    {
        void AcceptChatRequest(string requestId);

        void ChangeComposingState(string chatId, ComposingState composingState);

        void CloseChat(string chatId);

        IEnumerable<ChatMessage> ConvertChatHistoryResults(IEnumerable<IMessage> messages);

        /// <summary>
        /// Two types share the name HistorySearchResultSet. The parameter's type is qualified as
        /// Collaboration.Connectors.Search, resolved through the enclosing CaldaVex.Core namespace.
        /// The return type is the imported compatibility Search model.
        /// </summary>
        IEnumerable<HistorySearchResultSet> ConvertHistorySearchResults(IEnumerable<Collaboration.Connectors.Search.HistorySearchResultSet> results);

        void DeclineChatRequest(string requestId);

        Task<FileDownloadResponse> DownloadFileAsync(string chatId, string fileId);

        void SendMessage(string chatId, string message, MessageType messageType, string requestId);

        /// <summary>
        /// Addresses the chat by name plus ChatType instead of by chatId; SendStoryByName does the
        /// same for stories.
        /// </summary>
        void SendMessageByName(string chatName, ChatType chatType, string message, MessageType messageType, string requestId);

        void SendMessageWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, MessageType messageType, string requestId);

        void SendStory(string chatId, string content, string subject, MessageType messageType, string requestId);

        void SendStoryByName(string chatName, ChatType chatType, string content, string subject, MessageType messageType, string requestId);

        void SendStoryWithMessageParts(string chatId, IEnumerable<IMessagePart> messageParts, string subject, MessageType messageType, string requestId);

        Task UploadFilesAsync(IBatchFileUploadRequest batchRequest);
    }
}
