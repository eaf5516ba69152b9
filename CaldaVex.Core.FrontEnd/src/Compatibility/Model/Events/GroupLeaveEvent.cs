/*
 * Describes a user leaving a group: the group and user IDs and names, a GroupLeaveReason, an
 * optional message and a MembershipOnly flag. ToString gives a compact form for logging.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

    public sealed class GroupLeaveEvent : ChatEvent
    {
        public GroupLeaveEvent()
        {
            // MembershipOnly is set explicitly only here, and false is also the bool default.
            // Reason is not set here, so it keeps its enum default rather than
            // GroupLeaveReason.User.
            this.MembershipOnly = false;
        }

        public GroupLeaveEvent(string groupId, string groupName, string userId, string userName)
        {
            this.UserId = userId;
            this.UserName = userName;
            this.GroupId = groupId;
            this.GroupName = groupName;
            // Defaults the reason to User. The five-argument overload chains here and then
            // overwrites it.
            this.Reason = GroupLeaveReason.User;
        }

        public GroupLeaveEvent(string groupId, string groupName, string userId, string userName, GroupLeaveReason reason)
            : this(groupId, groupName, userId, userName)
        {
            this.Reason = reason;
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

        public bool MembershipOnly
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        public GroupLeaveReason Reason
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string UserId
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Group g1, user u7 and reason User give [Group Leave Event: GroupID='g1',
            // ParticipantId='u7', Reason='User']. The names, Message and MembershipOnly are left
            // out.
            return $"[Group Leave Event: GroupID='{this.GroupId}', ParticipantId='{this.UserId}', Reason='{this.Reason}']";
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
