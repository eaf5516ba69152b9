/*
 * Gives each cached value its key, and picks the preferred of two values.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPresenceCategorySettingCachePolicy<out TCacheKey, TCacheValue>
    {
        TCacheKey GetKey(TCacheValue value);

        TCacheValue SelectPreferredCategory(TCacheValue value1, TCacheValue value2);
    }
}
