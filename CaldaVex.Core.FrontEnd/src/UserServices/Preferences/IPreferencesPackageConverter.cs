/*
 * Converts in both directions between a preferences package and its writeable form, with both
 * types set by the generic parameters.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal interface IPreferencesPackageConverter<TPreferencesPackage, TWriteablePreferencesPackage>
    {
        TPreferencesPackage GetPreferencesPackage(TWriteablePreferencesPackage writeablePreferences);

        TWriteablePreferencesPackage GetWriteablePreferences(TPreferencesPackage preferencesPackage);
    }
}
