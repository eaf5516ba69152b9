/*
 * Builds the presence category named roomSetting for a group setting by serializing the setting
 * into a property list. The category name, serializer and presence category factory are handed to
 * the base class.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    internal sealed class GroupPresenceCategoryFactory : AbstractPreferencesPresenceCategoryFactory<IGroupSetting>
    {
        private const string CategoryName = "roomSetting";
        private const string FormatVersion = "0.3";

        public GroupPresenceCategoryFactory(IPropertyListSerializer propertyListSerializer, IWrappedPresenceCategoryFactory presenceCategoryFactory)
            : base(CategoryName, propertyListSerializer, presenceCategoryFactory)
        {
        }

        protected override IPropertyList Serialize(IGroupSetting presenceCategorySetting)
        {
            AssertionHelper.NotNull(presenceCategorySetting, "presenceCategorySetting");

            // Writes six keys: url, name, setting, ver, poolName and poolUri. The ver key is
            // always set to the FormatVersion constant rather than taken from the setting.
            var propertyBag = new PropertyList();
            propertyBag.Add("url", presenceCategorySetting.Url);
            propertyBag.Add("name", presenceCategorySetting.Name);
            propertyBag.Add("setting", presenceCategorySetting.Setting);
            propertyBag.Add("ver", FormatVersion);
            propertyBag.Add("poolName", presenceCategorySetting.PoolName);
            propertyBag.Add("poolUri", presenceCategorySetting.PoolUri);

            return propertyBag;
        }
    }
}
