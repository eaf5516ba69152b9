/*
 * Converts filters between three forms: filter preferences, filter settings and filter preference
 * items. From a preference it can build a setting or a new item, or update an existing item in
 * place. It can also turn a setting or an item back into a preference.
 */
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    internal interface IFilterPreferenceConverter
    {
        /// <summary>
        /// The first overload takes an instance id generator, while the second takes the instance
        /// id directly.
        /// </summary>
        IFilterSetting ConvertToFilterSetting(IFilterPreference filterPreference, IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator);
        IFilterSetting ConvertToFilterSetting(IFilterPreference filterPreference, long instanceId);
        IFilterPreference ConvertToFilterPreference(IFilterSetting filterSetting);
        IFilterPreferenceItem ConvertToFilterPreferenceItem(IFilterPreference filterPreference);
        void UpdateFilterPreferenceItem(IFilterPreference filterPreference, IFilterPreferenceItem existingItem);
        IFilterPreference ConvertToFilterPreference(IFilterPreferenceItem filterPreferenceItem);
    }
}
