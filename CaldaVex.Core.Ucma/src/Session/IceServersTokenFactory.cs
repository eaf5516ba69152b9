namespace CaldaVex.Core.Ucma.Session
{
    using Collaboration.Connectors;
    using Common.Runtime;

    using Ucma.Wrappers.Collaboration;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Factory to create <see cref="IceServersToken"/> instances.
    /// </summary>
    internal sealed class IceServersTokenFactory : IIceServersTokenFactory
    {
        /// <summary>
        /// The constant <see cref="string"/> used as the transport for UDP.
        /// </summary>
        private const string UdpTransport = "udp";

        /// <summary>
        /// The constant <see cref="string"/> used as the transport for TCP.
        /// </summary>
        private const string TcpTransport = "tcp";

        /// <summary>
        /// The TURN protocol type identifier.
        /// </summary>
        private const string IceProtocol = "turn";

        /// <summary>
        /// Creates a new <see cref="IceServersToken"/> instance.
        /// </summary>
        /// <param name="mediaRelayToken">
        /// The <see cref="WrappedMediaRelayToken"/> from which to obtain configuration details.
        /// </param>
        /// <returns>
        /// An <see cref="IceServersToken"/> instance.
        /// </returns>
        public IceServersToken CreateIceServersToken(WrappedMediaRelayToken mediaRelayToken)
        {
            AssertionHelper.NotNull(mediaRelayToken, "mediaRelayToken");

            // Each relay may give zero, one or two entries, and these are flattened into one list;
            // a relay with neither port adds nothing.
            var iceServers = mediaRelayToken.MediaRelays.Select(ToIceServerConfigurations).SelectMany(x => x);
            // Duration is read as minutes; for example, a value of 480 gives an eight hour
            // lifetime.
            return new IceServersToken(
                mediaRelayToken.UserName, mediaRelayToken.Password, TimeSpan.FromMinutes(mediaRelayToken.Duration), iceServers);
        }

        /// <summary>
        /// Gets an enumerable of <see cref="IceServerDetails"/> containing transport level STUN/TURN connection details for the
        /// provided instance of <see cref="WrappedMediaRelay"/>.
        /// </summary>
        /// <param name="mediaRelay">
        /// The <see cref="WrappedMediaRelay"/> from which to obtain configuration details.
        /// </param>
        /// <returns>
        /// An enumerable of <see cref="IceServerDetails"/>.
        /// </returns>
        private static IEnumerable<IceServerDetails> ToIceServerConfigurations(WrappedMediaRelay mediaRelay)
        {
            AssertionHelper.NotNull(mediaRelay, "mediaRelay");

            var transports = new List<IceServerDetails>();
            // A port of -1 or less means the relay has no TCP transport, while zero still passes
            // the check.
            if (mediaRelay.TcpPort > -1)
            {
                // TCP entries come before UDP entries for the same relay, and both use the TURN
                // protocol on the same host.
                transports.Add(new IceServerDetails(mediaRelay.Host, mediaRelay.TcpPort, TcpTransport, IceProtocol));
            }

            if (mediaRelay.UdpPort > -1)
            {
                transports.Add(new IceServerDetails(mediaRelay.Host, mediaRelay.UdpPort, UdpTransport, IceProtocol));
            }

            return transports;
        }
    }
}
