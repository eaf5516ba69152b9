using System;
using System.Globalization;
using System.Net;
using JetBrains.Annotations;

namespace CaldaVex.Core.Common.Network
{
    /// <summary>
    /// Checks network arguments handed to a member and throws the argument exception that fits when one is not
    /// acceptable.
    /// </summary>
    public static class NetworkAssertionHelper
    {
        /// <summary>
        /// Asserts that a port is valid as <see cref="NetworkAddressHelper.IsPortValid"/> decides.
        /// </summary>
        /// <param name="port">The port to check.</param>
        /// <param name="name">The name of the argument that holds the port.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when <paramref name="port"/> is not a valid port.</exception>
        public static void ValidPort(int port, [InvokerParameterName] string name)
        {
            if (!NetworkAddressHelper.IsPortValid(port))
            {
                throw new ArgumentOutOfRangeException(name, port, string.Format(CultureInfo.InvariantCulture, "Argument '{0}' must be a port between {1} and {2}.", name, IPEndPoint.MinPort + 1, IPEndPoint.MaxPort));
            }
        }
    }
}
