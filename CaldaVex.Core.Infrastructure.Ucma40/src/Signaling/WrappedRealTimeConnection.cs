/*
 * Read-only adapter that exposes a UCMA RealTimeConnection through IWrappedRealTimeConnection,
 * forwarding each property to the wrapped connection and also keeping the wrapped pool it came
 * from.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using Microsoft.Rtc.Signaling;

namespace CaldaVex.Core.Infrastructure.Ucma40.Signaling {
	internal sealed class WrappedRealTimeConnection : IWrappedRealTimeConnection {

		#region private instance fields

		private readonly RealTimeConnection realTimeConnection;

		#endregion

		public WrappedRealTimeConnection(RealTimeConnection realTimeConnection, IWrappedConnectionPool connectionPool) {

			// verify
			AssertionHelper.NotNull(realTimeConnection, "realTimeConnection");

			// set
			this.realTimeConnection = realTimeConnection;
			// Only the connection is asserted non-null; connectionPool is stored as given, so
			// ConnectionPool can be null.
			this.ConnectionPool = connectionPool;
		}

		#region IRealTimeConnection implementation

		public string MatchingDomainName {
			get { return this.realTimeConnection.MatchingDomainName; }
		}

		public string ProtocolName {
			get { return this.realTimeConnection.ProtocolName; }
		}

		public X509Certificate RemoteCertificate {
			get { return this.realTimeConnection.RemoteCertificate; }
		}

		public IPEndPoint RemoteEndpoint {
			get { return this.realTimeConnection.RemoteEndpoint; }
		}

		/// <summary>
		/// Set only in the constructor; WrappedConnectionPool passes itself here when wrapping
		/// connections from its events.
		/// </summary>
		public IWrappedConnectionPool ConnectionPool { get; private set; }

		#endregion

	}

}
