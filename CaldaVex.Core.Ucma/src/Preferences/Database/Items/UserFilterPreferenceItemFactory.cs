/*
 * Returns a new UserFilterPreferenceItem on each call, typed as IFilterPreferenceItem for callers
 * that handle any filter.
 */
namespace CaldaVex.Core.Ucma.Preferences.Database.Items
{
    internal sealed class UserFilterPreferenceItemFactory : IPreferenceItemFactory<IFilterPreferenceItem>
    {
        // public methods ************************************************
        public IFilterPreferenceItem CreateInstance()
        {
            return new UserFilterPreferenceItem();
        }
    }
}
