/*
 * Wraps a single Group as a visitable chat event. The Group is held by reference and is null when
 * the default constructor is used.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

    public class GroupInfoEvent : ChatEvent
    {
        public GroupInfoEvent()
        {
        }

        public GroupInfoEvent(Group group)
        {
            this.Group = group;
        }

        public Group Group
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
