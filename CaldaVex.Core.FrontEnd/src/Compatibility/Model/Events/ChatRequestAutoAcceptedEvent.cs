/*
 * Holds the chat ID and request ID of a chat request, as the auto-accepted kind of visitable chat
 * event. Both are plain settable strings that stay null when the default constructor is used.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class ChatRequestAutoAcceptedEvent : ChatEvent
    {
        public ChatRequestAutoAcceptedEvent()
        {
        }

        public ChatRequestAutoAcceptedEvent(string chatId, string requestId)
        {
            this.ChatId = chatId;
            this.RequestId = requestId;
        }

        public string ChatId
        {
            get;
            set;
        }

        public string RequestId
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
