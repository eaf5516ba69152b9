/*
 * Pairs a non-null group id with a non-null sequence of group metadata. The sequence reference is
 * stored as given, and since no equality override exists, instances compare by reference.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Groups
{
    public sealed class DirectoryGroup
    {
        public DirectoryGroup(string groupId, IEnumerable<IGroupMetadata> metadata)
        {
            AssertionHelper.NotNull(groupId, "groupId");
            AssertionHelper.NotNull(metadata, "metadata");
            GroupId = groupId;
            Metadata = metadata;
        }

        public string GroupId { get; }
        public IEnumerable<IGroupMetadata> Metadata { get; }
    }
}
