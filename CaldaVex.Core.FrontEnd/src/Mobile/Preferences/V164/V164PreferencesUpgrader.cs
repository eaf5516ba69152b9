/*
 * Upgrades a V162 package to the V164 shape. Contacts keep their id and name, and groups keep
 * their id, name and last-read id; no field is added or derived. The work is synchronous and is
 * returned through Task.FromResult.
 */
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V162;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    internal sealed class V164PreferencesUpgrader : IUpgrader<V162PreferencesPackage, V164PreferencesPackage>
    {
        public Task<V164PreferencesPackage> UpgradeAsync(V162PreferencesPackage previous)
        {
            AssertionHelper.NotNull(previous, nameof(previous));

            // The lazy Select means each entry is converted only when the new package is
            // enumerated, so the per-entry null assertions fire then and not during this call.
            return Task.FromResult(new V164PreferencesPackage(
                previous.ContactsPreferences.Select(ConvertContactPreference),
                previous.GroupsPreferences.Select(ConvertGroupPreference)
            ));
        }

        private static V164GroupPreference ConvertGroupPreference(V162GroupPreference groupPreference)
        {
            AssertionHelper.NotNull(groupPreference, nameof(groupPreference));
            // The group's id, name and last-read id carry over unchanged, and only the id is
            // null-checked by the V164 constructor.
            return new V164GroupPreference(groupPreference.Id, groupPreference.Name, groupPreference.LastReadId);
        }

        private static V164ContactPreference ConvertContactPreference(V162ContactPreference contactPreference)
        {
            AssertionHelper.NotNull(contactPreference, nameof(contactPreference));
            return new V164ContactPreference(contactPreference.Id, contactPreference.Name);
        }
    }
}
