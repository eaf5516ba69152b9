/*
 * Reports a member's Mode in a group: the user, the Mode, an IsChange flag and the
 * GroupUserDetails of the changer. Settable properties allow it to be built empty or all at once.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

    public class GroupMemberModeEvent : ChatEvent
    {
        public GroupMemberModeEvent()
        {
        }

        public GroupMemberModeEvent(string groupId, string groupName, GroupUserDetails user, Mode mode, bool isChange, GroupUserDetails changer)
        {
            this.GroupId = groupId;
            this.GroupName = groupName;
            this.User = user;
            this.Mode = mode;
            // IsChange and Changer are independent inputs. Nothing here ties a null Changer to
            // IsChange being false, so consumers must check each one.
            this.IsChange = isChange;
            this.Changer = changer;
        }

        public GroupUserDetails Changer
        {
            get;
            set;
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

        public bool IsChange
        {
            get;
            set;
        }

        public Mode Mode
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
