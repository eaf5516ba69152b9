/*
 * Describes a dock folder by name, id, parent folder id and expanded flag.
 */
namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public interface IDockStructureFolderNode
    {
        string Name { get; }

        string Id { get; }

        string ParentFolderId { get; }

        bool Expanded { get; }
    }
}
