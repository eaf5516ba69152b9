/*
 * Gives the category name and container id for four preference categories: group setting, group
 * update setting, filter and invitation.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPresenceCategoriesProperties
    {
        IPresenceCategoryItemProperties GroupSettingPresenceCategory { get; }

        IPresenceCategoryItemProperties GroupUpdateSettingCategory { get; }

        IPresenceCategoryItemProperties FilterCategory { get; }

        IPresenceCategoryItemProperties InvitationCategory { get; }
    }
}
