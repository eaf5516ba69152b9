/*
 * Produces long instance ids for preference presence categories.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPreferencesPresenceCategoryInstanceIdGenerator
    {
        long GenerateInstanceId();
    }
}
