/*
 * Carries a set of chat messages for one chat, tagged with a request ID, as a visitable chat
 * event.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class ChatHistoryEvent : ChatEvent
    {
        public ChatHistoryEvent()
        {
            // Messages has no setter, so the default constructor must supply an empty collection
            // here or Messages would stay null for good.
            this.Messages = new Collection<ChatMessage>();
        }

        public ChatHistoryEvent(string chatId, IEnumerable<ChatMessage> messages, string requestId)
        {
            this.ChatId = chatId;
            // The caller's sequence is kept by reference, not copied, so it may be null or a
            // deferred query that runs on each enumeration.
            this.Messages = messages;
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

        public IEnumerable<ChatMessage> Messages
        {
            get;
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
