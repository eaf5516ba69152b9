/*
 * Category name and container id for one presence category.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPresenceCategoryItemProperties
    {
        string CategoryName { get; }

        int ContainerId { get; }
    }
}
