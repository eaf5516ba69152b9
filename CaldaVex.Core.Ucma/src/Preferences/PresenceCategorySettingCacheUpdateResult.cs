/*
 * What a cache update did to a setting: added it, updated it, or found a conflict.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    internal enum PresenceCategorySettingCacheUpdateResult
    {
        Added,
        Updated,
        Conflicted,
    }
}
