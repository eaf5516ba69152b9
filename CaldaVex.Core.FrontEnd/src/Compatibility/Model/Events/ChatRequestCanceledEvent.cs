/*
 * Holds the chat ID and request ID of a chat request, as the canceled kind of visitable chat
 * event. Both strings stay null when the default constructor is used.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class ChatRequestCanceledEvent : ChatEvent
    {
        public ChatRequestCanceledEvent()
        {
        }

        public ChatRequestCanceledEvent(string chatId, string requestId)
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
