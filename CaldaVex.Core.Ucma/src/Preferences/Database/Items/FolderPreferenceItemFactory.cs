/*
 * Creates a new FolderPreferenceItem from its default template on every call, returned as
 * IFolderPreferenceItem.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal sealed class FolderPreferenceItemFactory : IPreferenceItemFactory<IFolderPreferenceItem>
    {
        // public methods ************************************************
        public IFolderPreferenceItem CreateInstance()
        {
            return new FolderPreferenceItem();
        }
    }
}
