/*
 * Describes a chat request: the chat (ID, name, type), the requester (ID, name), a message with
 * its MessageType, and a request ID. It is a settable data holder that is dispatched to a visitor
 * through Accept.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class ChatRequestReceivedEvent : ChatEvent
    {
        public ChatRequestReceivedEvent()
        {
        }

        /// <summary>
        /// chatId comes before chatName in this signature, and requesterId before requesterName.
        /// All four are strings, so swapped arguments compile without warning and end up in the
        /// wrong properties.
        /// </summary>
        public ChatRequestReceivedEvent(string chatId, string chatName, ChatType chatType, string requesterId, string requesterName, string message, MessageType messageType, string requestId)
        {
            this.ChatName = chatName;
            this.ChatId = chatId;
            this.ChatType = chatType;
            this.RequesterId = requesterId;
            this.RequesterName = requesterName;
            this.Message = message;
            this.MessageType = messageType;
            this.RequestId = requestId;
        }

        public string ChatName
        {
            get;
            set;
        }

        public string ChatId
        {
            get;
            set;
        }

        public ChatType ChatType
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        public MessageType MessageType
        {
            get;
            set;
        }

        public string RequestId
        {
            get;
            set;
        }

        public string RequesterId
        {
            get;
            set;
        }

        public string RequesterName
        {
            get;
            set;
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
