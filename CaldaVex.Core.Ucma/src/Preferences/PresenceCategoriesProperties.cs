/*
 * Holds the category name and container pairs for group settings, group update settings, filters
 * and invitations as one read-only bundle. Every argument is asserted non-null before anything is
 * stored, so a constructed instance never exposes a null property.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
	using Common.Runtime;

	internal sealed class PresenceCategoriesProperties : IPresenceCategoriesProperties
	{
		public PresenceCategoriesProperties(
			IPresenceCategoryItemProperties groupSettingProperties,
			IPresenceCategoryItemProperties groupUpdateSettingProperties,
			IPresenceCategoryItemProperties filterProperties,
			IPresenceCategoryItemProperties invitationProperties)
		{
			AssertionHelper.NotNull(groupSettingProperties, "groupSettingProperties");
			AssertionHelper.NotNull(groupUpdateSettingProperties, "groupUpdateSettingProperties");
			AssertionHelper.NotNull(filterProperties, "filterProperties");
			AssertionHelper.NotNull(invitationProperties, "invitationProperties");

			// Parameter and property names differ: groupSettingProperties backs
			// GroupSettingPresenceCategory, and groupUpdateSettingProperties backs
			// GroupUpdateSettingCategory.
			GroupSettingPresenceCategory = groupSettingProperties;
			GroupUpdateSettingCategory = groupUpdateSettingProperties;
			FilterCategory = filterProperties;
			InvitationCategory = invitationProperties;
		}

		public IPresenceCategoryItemProperties GroupSettingPresenceCategory { get; }

		public IPresenceCategoryItemProperties GroupUpdateSettingCategory { get; }

		public IPresenceCategoryItemProperties FilterCategory { get; }

		public IPresenceCategoryItemProperties InvitationCategory { get; }
	}
}
