using CaldaVex.Core.Common.ActiveDirectory;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Settings relevant to connecting to a Skype for Business server.
    /// </summary>
    public class EndpointConnectionSettings : BaseEndpointConnectionSettings
    {
        /// <summary>
        /// Skype for Business UCMA server to connect and authenticate to.
        /// </summary>
        public string ServerName { get; }

        /// <summary>
        /// Skype for Business UCMA server port to connect and authenticate to.
        /// </summary>
        public int ServerPort { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EndpointConnectionSettings"/> class with the specified settings.
        /// </summary>
        /// <param name="serverName">
        /// See remarks for <see cref="ServerName"/>.
        /// </param>
        /// <param name="serverPort">
        /// See remarks for <see cref="ServerPort"/>.
        /// </param>
        public EndpointConnectionSettings(string serverName, int serverPort, IActiveDirectorySearcher activeDirectorySearcher)
            : base(activeDirectorySearcher)
        {
            // Only null is rejected; an empty server name passes here, and the port is not range
            // checked.
            AssertionHelper.NotNull(serverName, nameof(serverName));

            ServerName = serverName;
            ServerPort = serverPort;
        }

        public override string ToString()
        {
            // ApplicationName is inherited and may be null; it is shown as empty text so the
            // output stays readable.
            return $"[{nameof(EndpointConnectionSettings)}: {nameof(ServerName)}='{ServerName}', {nameof(ServerPort)}='{ServerPort}', {nameof(ApplicationName)}='{ApplicationName ?? string.Empty}']";
        }
    }
}
