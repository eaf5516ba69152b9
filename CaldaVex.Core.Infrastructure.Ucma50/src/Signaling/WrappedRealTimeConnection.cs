/*
 * Presents a UCMA RealTimeConnection through IWrappedRealTimeConnection, reading each property
 * from the wrapped connection on every access and pairing it with the pool wrapper that reported
 * it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Infrastructure.Ucma50.Signaling {
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Microsoft.Rtc.Signaling contains RealTimeConnection, so therefore the namespace CaldaVex.Core.Ucma.Wrappers.Signaling is appropriate.")]
    internal sealed class WrappedRealTimeConnection : IWrappedRealTimeConnection {
        readonly Microsoft.Rtc.Signaling.RealTimeConnection realTimeConnection;

        /// <summary>
        /// Only realTimeConnection is asserted. connectionPool is stored as given, so
        /// ConnectionPool is null if a caller passes null. WrappedConnectionPool passes itself
        /// here.
        /// </summary>
        public WrappedRealTimeConnection(Microsoft.Rtc.Signaling.RealTimeConnection realTimeConnection, IWrappedConnectionPool connectionPool) {
            AssertionHelper.NotNull(realTimeConnection, "realTimeConnection");

            this.realTimeConnection = realTimeConnection;
            ConnectionPool = connectionPool;
        }

        #region IWrappedRealTimeConnection Members

        public string MatchingDomainName {
            get { return realTimeConnection.MatchingDomainName; }
        }

        public string ProtocolName {
            get { return realTimeConnection.ProtocolName; }
        }

        public X509Certificate RemoteCertificate {
            get { return realTimeConnection.RemoteCertificate; }
        }

        public IPEndPoint RemoteEndpoint {
            get { return realTimeConnection.RemoteEndpoint; }
        }

        /// <summary>
        /// Set once in the constructor and never changed, so a handler can get back to the pool
        /// wrapper whose event produced this connection.
        /// </summary>
        public IWrappedConnectionPool ConnectionPool { get; }

        #endregion
    }
}
