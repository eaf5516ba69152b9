/*
 * Places an entry, by id, under a parent folder in the dock.
 */
namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public interface IDockStructureLeaf
    {
        string Id { get; }

        string ParentFolderId { get; }
    }
}
