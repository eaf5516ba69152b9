using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    /// <summary>
    /// Describes an IP address, port, and connection info of a data relay.
    /// </summary>
    public sealed class WrappedMediaRelay
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedMediaRelay"/> class.
        /// </summary>
        /// <param name="relayLocation"><see cref="WrappedRelayLocation"/> value of the remote media flow.</param>
        /// <param name="host">The host address of the <see cref="WrappedMediaRelay"/>.</param>
        /// <param name="tcpPort">The TCP port for a remote host application connection.</param>
        /// <param name="udpPort">The UDP port for a remote host application connection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="host"/> is <see langword="null" /> or empty string.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="tcpPort"/> is not in the range -1 to 2147483647.<br/>
        /// -or-<br/>
        /// <paramref name="udpPort"/> is not in the range -1 to 2147483647.</exception>
        public WrappedMediaRelay(WrappedRelayLocation relayLocation, string host, int tcpPort, int udpPort)
        {
            // The empty-string check is part of the rule because a relay with an empty host could
            // not be reached.
            AssertionHelper.NotNullOrEmpty(host, nameof(host));
            // The port is widened to long for the range check, and -1 is allowed, so callers must
            // treat a negative port as a port that is not offered rather than as a real port.
            AssertionHelper.InRange(-1L, int.MaxValue, tcpPort, nameof(tcpPort));
            // UDP follows the same rule: for example, a TCP-only relay passes udpPort -1 and still
            // builds.
            AssertionHelper.InRange(-1L, int.MaxValue, udpPort, nameof(udpPort));

            this.RelayLocation = relayLocation;
            this.Host = host;
            this.TcpPort = tcpPort;
            this.UdpPort = udpPort;
        }

        /// <summary>
        /// Gets a <see cref="WrappedRelayLocation"/> value of the remote media flow.
        /// </summary>
        public WrappedRelayLocation RelayLocation { get; }

        /// <summary>
        /// Gets the host address of the <see cref="WrappedMediaRelay"/>.
        /// </summary>
        public string Host { get; }

        /// <summary>
        /// Gets the TCP port for a remote host application connection.
        /// </summary>
        /// <value>
        /// Returns an <see cref="int"/> value between -1 and 2147483647.
        /// </value>
        public int TcpPort { get; }

        /// <summary>
        /// Gets the UDP port for a remote host application connection.
        /// </summary>
        /// <value>
        /// Returns an <see cref="int"/> value between -1 and 2147483647.
        /// </value>
        public int UdpPort { get; }

        /// <summary>
        /// Retrieves a formatted string containing mediaRelay info.
        /// </summary>
        /// <returns>A <see cref="string"/> containing <see cref="WrappedMediaRelay.RelayLocation"/>, <see cref="WrappedMediaRelay.Host"/>, <see cref="WrappedMediaRelay.TcpPort"/>, and <see cref="WrappedMediaRelay.UdpPort"/>.</returns>
        public override string ToString()
        {
            // Member names come from nameof, so renaming a property also changes the text; for
            // example "[WrappedMediaRelay: RelayLocation='X', Host='h', TcpPort='443',
            // UdpPort='-1']".
            return string.Format("[{0}: {1}='{2}', {3}='{4}', {5}='{6}', {7}='{8}']", "WrappedMediaRelay", nameof(this.RelayLocation), this.RelayLocation, nameof(this.Host), this.Host, nameof(this.TcpPort), this.TcpPort, nameof(this.UdpPort), this.UdpPort);
        }
    }
}
