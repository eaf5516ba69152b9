/*
 * A message part that links to a group by id and carries a display name. Both values are required
 * to be non-null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class GroupLinkMessagePart : IMessagePart
    {
        public GroupLinkMessagePart(string groupName, string groupId)
        {
            AssertionHelper.NotNull(groupName, "groupName");
            AssertionHelper.NotNull(groupId, "groupId");
            GroupName = groupName;
            GroupId = groupId;
        }

        public string GroupName { get; }
        public string GroupId { get; }

        public bool Equals(IMessagePart other)
        {
            GroupLinkMessagePart link = other as GroupLinkMessagePart;
            // Only the id decides equality, compared ordinally. A link with id "g1" named "Team"
            // equals a link with id "g1" named "Old team".
            return link != null && string.Equals(link.GroupId, this.GroupId);
        }

        public override bool Equals(object obj)
        {
            GroupLinkMessagePart link = obj as GroupLinkMessagePart;
            return this.Equals(link);
        }

        public override int GetHashCode()
        {
            // Hashing the id alone matches that equality rule.
            return GroupId.GetHashCode();
        }

        public override string ToString()
        {
            return $"[GroupLink: GroupName='{GroupName}', GroupID='{GroupId}']";
        }
    }
}
