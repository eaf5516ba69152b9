using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V162;
using CaldaVex.Core.FrontEnd.UserServices.Preferences.V164;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    /// <summary>
    /// Carries only the favourite flag forward: the ids of groups marked favourite in the older
    /// package, in their original order. Contact settings and other group fields are upgraded
    /// elsewhere.
    /// </summary>
    internal sealed class V164FavoritesPreferencesUpgrader : IUpgrader<V162PreferencesPackage, V164FavoritesPreferencesPackage>
    {
        public Task<V164FavoritesPreferencesPackage> UpgradeAsync(V162PreferencesPackage previous)
        {
            AssertionHelper.NotNull(previous, nameof(previous));

            // An empty group list gives an empty favourites list, not an error.
            var upgraded = new V164FavoritesPreferencesPackage
            (
                // this upgrader only takes over responsibility for upgrading favourites that is why the input parameter is of type V162PreferencesPackage and the output is V164FavoritesPreferencesPackage
                previous.GroupsPreferences.Where(gp => gp.IsFavorite).Select(gp => gp.Id).ToList()
            );

            return Task.FromResult(upgraded);
        }
    }
}
