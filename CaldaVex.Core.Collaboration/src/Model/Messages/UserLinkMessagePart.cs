/*
 * A message part that links to a user by id and carries a display name. Both values are required
 * to be non-null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class UserLinkMessagePart : IMessagePart
    {
        public UserLinkMessagePart(string displayName, string userId)
        {
            AssertionHelper.NotNull(displayName, "displayName");
            AssertionHelper.NotNull(userId, "userId");
            DisplayName = displayName;
            UserId = userId;
        }

        public string DisplayName { get; }
        public string UserId { get; }

        public bool Equals(IMessagePart other)
        {
            UserLinkMessagePart link = other as UserLinkMessagePart;
            // Only the user id decides equality, compared ordinally. Two links with the same id
            // but different display names are equal.
            return link != null && string.Equals(link.UserId, this.UserId);
        }

        public override bool Equals(object obj)
        {
            UserLinkMessagePart link = obj as UserLinkMessagePart;
            return this.Equals(link);
        }

        public override int GetHashCode()
        {
            // Hashing the id alone matches that equality rule.
            return UserId.GetHashCode();
        }

        public override string ToString()
        {
            return $"[UserLink: DisplayName='{DisplayName}', UserID='{UserId}']";
        }
    }
}
