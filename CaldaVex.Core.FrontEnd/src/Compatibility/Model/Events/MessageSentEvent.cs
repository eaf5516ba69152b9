/*
 * Holds a sent message's chat ID, text, title, IMessageContent and request ID, all settable, with
 * only the implicit constructor.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using CaldaVex.Core.Collaboration.Model.Messages;

    public class MessageSentEvent : ChatEvent
    {
        public string ChatId { get; set; }

        public string Message { get; set; }

        public string Title { get; set; }

        public IMessageContent MessageContent { get; set; }

        public string RequestId { get; set; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
