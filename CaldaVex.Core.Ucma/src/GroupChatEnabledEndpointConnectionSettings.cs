using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Settings relevant to connecting to a Skype for Business server.
    /// </summary>
    public sealed class GroupChatEnabledEndpointConnectionSettings : EndpointConnectionSettings, IGroupChatEnabledEndpointConnectionSettings
    {
        /// <summary>
        /// The group chat server addresses the connector should use for establishing persistent chat server connections.
        /// </summary>
        public IGroupChatServerAddressSettings GroupChatServerAddressSettings { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupChatEnabledEndpointConnectionSettings"/>
        /// class with the specified settings.
        /// </summary>
        /// <param name="serverName">
        /// See remarks for <see cref="EndpointConnectionSettings.ServerName"/>.
        /// </param>
        /// <param name="serverPort">
        /// See remarks for <see cref="EndpointConnectionSettings.ServerPort"/>.
        /// </param>
        /// <param name="groupChatServerAddressSettings">
        /// See remarks for <see cref="GroupChatServerAddressSettings"/>.
        /// </param>
        public GroupChatEnabledEndpointConnectionSettings(string serverName, int serverPort, IGroupChatServerAddressSettings groupChatServerAddressSettings, IActiveDirectorySearcher activeDirectorySearcher)
            : base(serverName, serverPort, activeDirectorySearcher)
        {
            // Group chat server addresses are required here, on top of the base class checks on
            // the server name.
            AssertionHelper.NotNull(groupChatServerAddressSettings, nameof(groupChatServerAddressSettings));

            GroupChatServerAddressSettings = groupChatServerAddressSettings;
        }

        public override string ToString()
        {
            // Has the same layout as the base ToString with the group chat address settings added,
            // so this override must be kept in step with the base one.
            return $"[{nameof(GroupChatEnabledEndpointConnectionSettings)}: {nameof(ServerName)}='{ServerName}', {nameof(ServerPort)}='{ServerPort}', {nameof(ApplicationName)}='{ApplicationName ?? string.Empty}', Group Chat Server Address Settings='{GroupChatServerAddressSettings}']";
        }
    }
}
