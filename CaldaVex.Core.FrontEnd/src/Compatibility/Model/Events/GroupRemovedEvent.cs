/*
 * Identifies a removed group by ID only. The default constructor leaves GroupId null so it can be
 * filled through the setter.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class GroupRemovedEvent : ChatEvent
    {
        public GroupRemovedEvent()
        {
        }

        public GroupRemovedEvent(string groupId)
        {
            this.GroupId = groupId;
        }

        public string GroupId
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
