/*
 * Places one group in the dock under a parent folder; the identifier is checked for null, the
 * parent folder identifier is not.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class DockStructureGroup : IDockStructureGroup, IDockStructureLeaf
    {
        public DockStructureGroup(string id, string parentFolderId) 
        {
            AssertionHelper.NotNull(id, "id");
            
            Id = id;
            ParentFolderId = parentFolderId;
        }

        public string Id { get; }

        public string ParentFolderId { get; }
    }
}
