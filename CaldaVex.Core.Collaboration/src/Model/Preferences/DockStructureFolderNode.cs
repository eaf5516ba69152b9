/*
 * A folder in the dock layout with a name, identifier, optional parent folder and an expanded
 * flag; name and identifier are null-checked, while the parent identifier is unchecked and may be
 * null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class DockStructureFolderNode : IDockStructureFolderNode
    {
        public DockStructureFolderNode(string name, string id, string parentFolderId, bool expanded)
        {
            AssertionHelper.NotNull(name, "name");
            AssertionHelper.NotNull(id, "id");

            Name = name;
            Id = id;
            ParentFolderId = parentFolderId;
            Expanded = expanded;
        }

        public string Name { get; }

        public string Id { get; }

        public string ParentFolderId { get; }

        public bool Expanded { get; }
    }
}
