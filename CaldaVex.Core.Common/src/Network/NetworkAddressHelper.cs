using System.Net;

namespace CaldaVex.Core.Common.Network
{
    /// <summary>
    /// Checks network addresses and ports.
    /// </summary>
    public static class NetworkAddressHelper
    {
        /// <summary>
        /// Determines whether the given number is a port a service can listen on or be reached at: 1 to 65535.
        /// Port 0 only asks the system for any free port, so it is not valid here.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns><c>true</c> if the port is valid; otherwise, <c>false</c>.</returns>
        public static bool IsPortValid(int port)
        {
            return port > IPEndPoint.MinPort && port <= IPEndPoint.MaxPort;
        }
    }
}
