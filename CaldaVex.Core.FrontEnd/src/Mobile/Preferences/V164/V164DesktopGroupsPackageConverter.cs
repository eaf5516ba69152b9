/*
 * Converts desktop groups between the general DesktopGroupsPackage model and the v16.4 package by
 * copying each group's identifier and name in both directions. Neither direction changes the
 * number or order of the groups.
 */
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.V162;
using CaldaVex.Core.FrontEnd.UserServices.Model.Desktop;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    /// <summary>
    /// A class that converts a <see cref="DesktopGroupsPackage"/> instance to and from v16.4 mobile preferences.
    /// </summary>
    internal sealed class V164DesktopGroupsPackageConverter : IPreferencesPackageConverter<DesktopGroupsPackage, V164DesktopGroupsPackage>
    {
        public DesktopGroupsPackage GetPreferencesPackage(V164DesktopGroupsPackage writeablePreferences)
        {
            AssertionHelper.NotNull(writeablePreferences, nameof(writeablePreferences));
            // Select is deferred, so each V162DesktopGroup becomes a DesktopGroup (GroupId to Id,
            // GroupName to Name) only when the resulting sequence is enumerated, not here.
            return new DesktopGroupsPackage(writeablePreferences.DesktopGroups.Select(v162DesktopGroup => new DesktopGroup(v162DesktopGroup.GroupId, v162DesktopGroup.GroupName)));
        }

        public V164DesktopGroupsPackage GetWriteablePreferences(DesktopGroupsPackage preferencesPackage)
        {
            AssertionHelper.NotNull(preferencesPackage, nameof(preferencesPackage));
            // This is the reverse mapping, with Id going to GroupId and Name to GroupName, and it
            // is also projected lazily.
            return new V164DesktopGroupsPackage(preferencesPackage.DesktopGroups.Select(desktopGroup => new V162DesktopGroup(desktopGroup.Id, desktopGroup.Name)));
        }
    }
}
