/*
 * Announces a group by ID and name as a visitable chat event. The constructor takes groupId before
 * groupName, and both are strings, so swapped arguments compile without warning.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    public class GroupAddedEvent : ChatEvent
    {
        public GroupAddedEvent()
        {
        }

        public GroupAddedEvent(string groupId, string groupName)
        {
            this.GroupId = groupId;
            this.GroupName = groupName;
        }

        public string GroupName
        {
            get;
            set;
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
