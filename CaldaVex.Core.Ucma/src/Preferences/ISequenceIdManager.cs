/*
 * Turns a model folder id string into an int saveable id, and lists the reasons a dock structure
 * data failure can have.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IDockStructureSaveableIdProvider
    {
        int GetSaveableId(string modelFolderId);
    }
}

namespace CaldaVex.Core.Ucma.Preferences.Database
{
    internal enum DockStructureDataFailureReason
    {
        Unknown,
        InvalidData
    }
}
