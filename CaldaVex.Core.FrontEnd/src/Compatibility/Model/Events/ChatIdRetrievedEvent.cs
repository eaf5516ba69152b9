/*
 * Reports the ID, name and ChatType of a chat as a visitable event. It is built either all at once
 * by the three-argument constructor or empty and then filled through its setters.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class ChatIdRetrievedEvent : ChatEvent
    {
        /// <summary>
        /// Leaves ChatType at its enum default value and both strings null.
        /// </summary>
        public ChatIdRetrievedEvent()
        {
        }

        public ChatIdRetrievedEvent(string chatId, string chatName, ChatType chatType)
        {
            this.ChatId = chatId;
            this.ChatName = chatName;
            this.ChatType = chatType;
        }

        public string ChatId
        {
            get;
            set;
        }

        public string ChatName
        {
            get;
            set;
        }

        public ChatType ChatType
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
