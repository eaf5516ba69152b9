using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// A container used to hold the settings required to establish a group chat enabled Lync endpoint with a CaldaVex Lync server using auto-provisioning.
    /// </summary>
    public sealed class AutoProvisionedGroupChatEnabledEndpointConnectionSettings : AutoProvisionedEndpointConnectionSettings, IGroupChatEnabledEndpointConnectionSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoProvisionedGroupChatEnabledEndpointConnectionSettings" /> class.
        /// </summary>
        /// <param name="groupChatServerAddressSettings">The group chat server address settings.</param>
        /// <param name="activeDirectorySearcher">The active directory searcher.</param>
        public AutoProvisionedGroupChatEnabledEndpointConnectionSettings(IGroupChatServerAddressSettings groupChatServerAddressSettings,
                                                                         IActiveDirectorySearcher activeDirectorySearcher)
            : base(activeDirectorySearcher)
        {
            // The base constructor has already rejected a null searcher, so this check repeats
            // that rule. The group chat settings are the one new requirement.
            AssertionHelper.NotNull(activeDirectorySearcher, "activeDirectorySearcher");
            // Either IGroupChatServerAddressSettings kind is accepted, fixed addresses or
            // auto-provisioned. Only its ToString is used here.
            AssertionHelper.NotNull(groupChatServerAddressSettings, "groupChatServerAddressSettings");
            
            this.GroupChatServerAddressSettings = groupChatServerAddressSettings;
        }

        /// <summary>
        /// Set once in the constructor and never null.
        /// </summary>
        public IGroupChatServerAddressSettings GroupChatServerAddressSettings { get; private set; }

        public override string ToString()
        {
            // Both values are inserted through string.Format. A null ApplicationName shows as
            // empty, and the address settings print through their own ToString.
            return string.Format("[AutoProvisionedGroupChatEnabledEndpointConnectionSettings: ApplicationName='{0}', Group Chat Server Address Settings='{1}']",
                                 this.ApplicationName ?? string.Empty,
                                 this.GroupChatServerAddressSettings);
        }
    }
}
