/*
 * Groups the four helpers that CreateHelpers returns: group, messaging, preferences and users,
 * each disposable through its own interface.
 */
using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    public interface IShimHelperBundle
    {
        IShimGroupHelper GroupHelper { get; }

        IShimMessagingHelper MessagingHelper { get; }

        IShimPreferencesHelper PreferencesHelper { get; }

        IShimUsersHelper UsersHelper { get; }
    }
}
