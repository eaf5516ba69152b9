/*
 * Places one contact in the dock under a parent folder; only the identifier is checked, so the
 * parent folder identifier may be null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class DockStructureContact : IDockStructureContact, IDockStructureLeaf
    {
        public DockStructureContact(string id, string parentFolderId) 
        {
            AssertionHelper.NotNull(id, "id");

            Id = id;
            ParentFolderId = parentFolderId;
        }

        public string Id { get; }

        public string ParentFolderId { get; }
    }
}
