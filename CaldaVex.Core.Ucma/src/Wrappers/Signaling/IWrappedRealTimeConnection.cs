using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Represents a connection between a user agent and a remote host.
    /// </summary>
    public interface IWrappedRealTimeConnection
    {
        /// <summary>
        /// Gets the domain name that best matches the network host name.
        /// </summary>
        string MatchingDomainName { get; }

        /// <summary>
        /// Gets the name of the transport protocol of the connection.
        /// </summary>
        string ProtocolName { get; }

        /// <summary>
        /// Gets the remote certificate.
        /// </summary>
        X509Certificate? RemoteCertificate { get; }

        /// <summary>
        /// Gets the IP endpoint of the remote host.
        /// </summary>
        IPEndPoint RemoteEndpoint { get; }

        /// <summary>
        /// Gets the <see cref="IWrappedConnectionPool"/> instance that owns the <see cref="IWrappedRealTimeConnection"/> instance.
        /// </summary>
        IWrappedConnectionPool ConnectionPool { get; }
    }
}
