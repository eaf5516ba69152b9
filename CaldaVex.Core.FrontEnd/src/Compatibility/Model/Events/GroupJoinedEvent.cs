/*
 * Reports a group join, giving the group's ID and name plus the joining user's GroupUserDetails.
 * It is built either fully by the three-argument constructor or empty and then filled through its
 * setters.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

    public class GroupJoinedEvent : ChatEvent
    {
        public GroupJoinedEvent()
        {
        }

        public GroupJoinedEvent(string groupId, string groupName, GroupUserDetails user)
        {
            this.GroupId = groupId;
            this.GroupName = groupName;
            this.User = user;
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

        public GroupUserDetails User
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
