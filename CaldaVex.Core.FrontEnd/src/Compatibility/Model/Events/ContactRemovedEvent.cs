/*
 * Identifies a removed contact by ID alone. The one-argument constructor stores its id parameter
 * in ContactId, and the default constructor leaves it null.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class ContactRemovedEvent : ChatEvent
    {
        public ContactRemovedEvent()
        {
        }

        public ContactRemovedEvent(string id)
        {
            this.ContactId = id;
        }

        public string ContactId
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
