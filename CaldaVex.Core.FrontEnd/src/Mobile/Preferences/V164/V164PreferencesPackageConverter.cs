/*
 * Converts between the shared MobilePreferencesPackage and the V164 package in both directions.
 * Contacts carry their id and name across, and groups carry their id, name and last-read id; no
 * value is changed on the way.
 */
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    internal sealed class V164PreferencesPackageConverter : IPreferencesPackageConverter<MobilePreferencesPackage, V164PreferencesPackage>
    {
        public MobilePreferencesPackage GetPreferencesPackage(V164PreferencesPackage writeablePreferences)
        {
            AssertionHelper.NotNull(writeablePreferences, nameof(writeablePreferences));

            // Select is lazy, so the new package holds projections of the source sequences.
            // Element objects are built only when enumerated and are rebuilt on every enumeration.
            return new MobilePreferencesPackage
            (
                writeablePreferences.ContactsPreferences.Select(contact => new MobileContactPreference(contact.Id, contact.Name)),
                writeablePreferences.GroupsPreferences.Select(group => new MobileGroupPreference(group.Id, group.Name, group.LastReadId))
            );
        }

        public V164PreferencesPackage GetWriteablePreferences(MobilePreferencesPackage preferencesPackage)
        {
            AssertionHelper.NotNull(preferencesPackage, nameof(preferencesPackage));

            // The reverse mapping uses the same fields. Converting a package there and back
            // therefore gives equal values for every field the two package types share.
            return new V164PreferencesPackage
            (
                preferencesPackage.ContactsPreferences.Select(contactPreference => new V164ContactPreference(contactPreference.Id, contactPreference.Name)),
                preferencesPackage.GroupsPreferences.Select(groupPreference => new V164GroupPreference(groupPreference.Id, groupPreference.Name, groupPreference.LastReadId))
            );
        }
    }
}
