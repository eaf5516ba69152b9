/*
 * Immutable result of a chat history query: the room name and URI, the returned messages, a total
 * result count and a flag for exceeding a server limit. SearchResultsCount is stored as given and
 * need not equal Messages.Count.
 */
using System;
using System.Collections.ObjectModel;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public class WrappedChatHistoryResult
    {
        #region Constructors

        public WrappedChatHistoryResult(
            string chatRoomName, 
            Uri chatRoomUri, 
            bool exceededServerLimit, 
            ReadOnlyCollection<WrappedChatMessage> messages, 
            int searchResultsCount)
        {
            // The room URI and message list must be non-null. The name may be null, and an empty
            // message list is accepted.
            AssertionHelper.NotNull(chatRoomUri, "chatRoomUri");
            AssertionHelper.NotNull(messages, "messages");

            this.ChatRoomName = chatRoomName;
            this.ChatRoomUri = chatRoomUri;
            this.ExceededServerLimit = exceededServerLimit;
            this.Messages = messages;
            this.SearchResultsCount = searchResultsCount;            
        }

        #endregion

        #region Properties

        public string ChatRoomName { get; }

        public Uri ChatRoomUri { get; }

        public bool ExceededServerLimit { get; }

        public ReadOnlyCollection<WrappedChatMessage> Messages { get; }

        public int SearchResultsCount { get; }

        #endregion
    }
}
