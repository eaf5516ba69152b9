/*
 * Holds one group, messaging, preferences and users helper behind IShimHelperBundle, checking each
 * argument once at construction so callers share them as one object.
 */
using CaldaVex.Core.Common.Runtime;


namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim
{
    /// <summary>
    /// This class wraps shim helpers to share construction logic.
    /// </summary>
    internal sealed class ShimHelperBundle : IShimHelperBundle
    {
        internal ShimHelperBundle(IShimGroupHelper groupHelper, IShimMessagingHelper messagingHelper,
            IShimPreferencesHelper preferencesHelper, IShimUsersHelper usersHelper)
        {
            // The checks all run before any assignment, so the properties are set only after every
            // argument has been checked.
            AssertionHelper.NotNull(groupHelper, "groupHelper");
            AssertionHelper.NotNull(messagingHelper, "messagingHelper");
            AssertionHelper.NotNull(preferencesHelper, "preferencesHelper");
            AssertionHelper.NotNull(usersHelper, "usersHelper");

            GroupHelper = groupHelper;
            MessagingHelper = messagingHelper;
            UsersHelper = usersHelper;
            PreferencesHelper = preferencesHelper;
        }

        /// <summary>
        /// These get-only auto-properties can be assigned only in the constructor, so each keeps
        /// its helper for the bundle's lifetime.
        /// </summary>
        public IShimGroupHelper GroupHelper
        {
            get;
        }

        public IShimMessagingHelper MessagingHelper
        {
            get;
        }

        public IShimPreferencesHelper PreferencesHelper
        {
            get;
        }

        public IShimUsersHelper UsersHelper
        {
            get;
        }
    }
}
