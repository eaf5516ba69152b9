/*
 * Immutable desktop group entry; the constructor rejects a null group id but accepts any group
 * name, including null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V162
{
    internal sealed class V162DesktopGroup
    {
        public V162DesktopGroup(string groupId, string groupName)
        {
            AssertionHelper.NotNull(groupId, nameof(groupId));

            this.GroupId = groupId;
            this.GroupName = groupName;
        }

        public string GroupId { get; }

        public string GroupName { get; }
    }
}
