/*
 * Serializes a group invitation setting into a property list, which the base factory publishes as
 * the "roomInvitation" presence category. That name is the one
 * GroupInvitationPresenceCategoryParser.CanParse accepts.
 */
namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

    internal sealed class GroupInvitationPresenceCategoryFactory : AbstractPreferencesPresenceCategoryFactory<IGroupInvitationSetting>
    {
        private const string CategoryName = "roomInvitation";
        private const string FormatVersion = "0.5";

        public GroupInvitationPresenceCategoryFactory(IPropertyListSerializer propertyListSerializer, IWrappedPresenceCategoryFactory presenceCategoryFactory)
            : base(CategoryName, propertyListSerializer, presenceCategoryFactory)
        {
        }

        /// <summary>
        /// Writes four entries: a fixed format version, the pool, and the first and last ids. The
        /// parser reads back only Pool, FirstId and LastId; the instance id, version and publish
        /// time come from the category's own metadata.
        /// </summary>
        protected override IPropertyList Serialize(IGroupInvitationSetting presenceCategorySetting)
        {
            AssertionHelper.NotNull(presenceCategorySetting, "presenceCategorySetting");

            var propertyList = new PropertyList();

            propertyList.Add("Version", FormatVersion);
            propertyList.Add("Pool", presenceCategorySetting.Pool);
            propertyList.Add("FirstId", presenceCategorySetting.FirstId);
            propertyList.Add("LastId", presenceCategorySetting.LastId);

            return propertyList;
        }
    }
}
