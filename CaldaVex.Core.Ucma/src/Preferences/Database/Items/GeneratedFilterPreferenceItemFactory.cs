/*
 * Returns a new GeneratedFilterPreferenceItem on each call, typed as IFilterPreferenceItem, so
 * callers never see which filter kind they got.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal sealed class GeneratedFilterPreferenceItemFactory : IPreferenceItemFactory<IFilterPreferenceItem>
    {
        // public methods ************************************************
        public IFilterPreferenceItem CreateInstance()
        {
            return new GeneratedFilterPreferenceItem();
        }
    }
}
