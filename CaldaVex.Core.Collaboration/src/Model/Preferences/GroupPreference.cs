/*
 * Holds a group's ID with its metadata entries as read-only properties set once in the
 * constructor.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Groups;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    /// <summary>
    /// Group ID with its metadata entries; neither may be null.
    /// </summary>
    public sealed class GroupPreference : IGroupPreference
    {
        public GroupPreference(string id, IEnumerable<IGroupMetadata> metadata)
        {
            AssertionHelper.NotNull(id, "id");
            AssertionHelper.NotNull(metadata, "metadata");

            Id = id;
            // The enumerable is kept by reference, not copied, so later changes to a mutable
            // source show through Metadata.
            Metadata = metadata;
        }

        public string Id { get; }

        public IEnumerable<IGroupMetadata> Metadata { get; }
    }
}
