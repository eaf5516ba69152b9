/*
 * Places one saved filter in the dock under a folder; unlike contact and group entries, both the
 * identifier and the parent folder identifier are null-checked.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class DockStructureFilter : IDockStructureFilter, IDockStructureLeaf
    {
        public DockStructureFilter(string id, string parentFolderId)
        {
            AssertionHelper.NotNull(id, "id");
            AssertionHelper.NotNull(parentFolderId, "parentFolderId");

            Id = id;
            ParentFolderId = parentFolderId;
        }

        public string Id { get; }

        public string ParentFolderId { get; }
    }
}
