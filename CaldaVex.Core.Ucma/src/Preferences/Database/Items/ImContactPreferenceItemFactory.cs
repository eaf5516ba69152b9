/*
 * Creates a new ImContactPreferenceItem from its default template on every call, returned as
 * IImContactPreferenceItem.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal sealed class ImContactPreferenceItemFactory : IPreferenceItemFactory<IImContactPreferenceItem>
    {
        // public methods ************************************************
        public IImContactPreferenceItem CreateInstance()
        {
            return new ImContactPreferenceItem();
        }
    }
}
