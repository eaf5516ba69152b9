/*
 * Reports the GroupMode of a group identified by ID and name, as a visitable chat event. Unlike
 * the member-mode event, it names no user and uses the GroupMode type rather than Mode.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

    public class GroupModeEvent : ChatEvent
    {
        public GroupModeEvent()
        {
        }

        public GroupModeEvent(string groupId, string groupName, GroupMode mode)
        {
            this.GroupId = groupId;
            this.GroupName = groupName;
            this.Mode = mode;
        }

        public string GroupId
        {
            get;
            set;
        }

        public string GroupName
        {
            get;
            set;
        }

        public GroupMode Mode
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
