/*
 * Carries the ID, name and a path string of an added contact as a visitable chat event. The
 * default constructor leaves all three null so they can be filled through the setters.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class ContactAddedEvent : ChatEvent
    {
        public ContactAddedEvent()
        {
        }

        public ContactAddedEvent(string contactId, string contactName, string path)
        {
            this.ContactId = contactId;
            this.ContactName = contactName;
            this.Path = path;
        }

        public string ContactId
        {
            get;
            set;
        }

        public string ContactName
        {
            get;
            set;
        }

        public string Path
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
