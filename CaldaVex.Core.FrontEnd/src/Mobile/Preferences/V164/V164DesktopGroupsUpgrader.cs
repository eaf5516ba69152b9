using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V162;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    /// <summary>
    /// An <see cref="IUpgrader{TPrevious,TNext}"/> that upgrades V16.2 mobile preferences to v16.4 mobile desktop groups preferences.
    /// </summary>
    internal sealed class V164DesktopGroupsUpgrader : IUpgrader<V162PreferencesPackage, V164DesktopGroupsPackage>
    {
        /// <summary>
        /// Carries the v16.2 desktop groups over unchanged. The task is already complete when
        /// returned, because there is nothing to await.
        /// </summary>
        public Task<V164DesktopGroupsPackage> UpgradeAsync(V162PreferencesPackage previous)
        {
            AssertionHelper.NotNull(previous, nameof(previous));
            return Task.FromResult(new V164DesktopGroupsPackage(previous.DesktopGroups));
        }
    }
}
