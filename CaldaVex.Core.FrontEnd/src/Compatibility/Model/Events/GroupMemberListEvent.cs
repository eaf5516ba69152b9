/*
 * Carries members of a group together with the group's ID, name and an IsEndOfList flag, as a
 * visitable chat event whose properties are fixed at construction.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using System.Collections.Generic;
    using CaldaVex.Core.FrontEnd.Compatibility.Model.Contacts;

    public class GroupMemberListEvent : ChatEvent
    {
        public GroupMemberListEvent(string groupId, string groupName, ICollection<GroupUserDetails> users, bool isEndOfList)
        {
            this.GroupId = groupId;
            this.GroupName = groupName;
            // The collection is stored by reference. The property cannot be reassigned, but its
            // contents can still change through any other reference to the collection unless that
            // collection is read-only.
            this.Users = users;
            this.IsEndOfList = isEndOfList;
        }

        public string GroupName
        {
            get;
        }

        public string GroupId
        {
            get;
        }

        public bool IsEndOfList
        {
            get;
        }

        public ICollection<GroupUserDetails> Users
        {
            get;
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
