using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Describes an ICE server as utilized by <see cref="IIceServersConnector"/> and for WebRTC.
    /// </summary>
    public sealed class IceServerDetails
    {
        /// <summary>
        /// Instantiates a new <see cref="IceServerDetails"/>.
        /// </summary>
        /// <param name="hostName">
        /// The hostname of the ICE server.
        /// </param>
        /// <param name="port">
        /// The port of the ICE server.
        /// </param>
        /// <param name="transport">
        /// The transport for the ICE server.
        /// </param>
        /// <param name="protocol">
        /// The protocol for the ICE server.
        /// </param>
        public IceServerDetails(string hostName, int port, string transport, string protocol)
        {
            // The host name must be non-empty. Transport and protocol only have to be non-null.
            // Port is not range-checked.
            AssertionHelper.NotNullOrEmpty(hostName, "hostName");
            AssertionHelper.NotNull(transport, nameof(transport));
            AssertionHelper.NotNull(protocol, nameof(protocol));

            HostName = hostName;
            Port = port;
            Transport = transport;
            Protocol = protocol;
        }

        /// <summary>
        /// Gets the hostname of the ICE server.
        /// </summary>
        public string HostName { get; }

        /// <summary>
        /// Gets the port of the ICE server.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// Gets the transport for the ICE server.
        /// </summary>
        public string Transport { get; }

        /// <summary>
        /// Gets the protocol for the ICE server.
        /// </summary>
        public string Protocol { get; }

        /// <summary>
        /// Provides a string representation of the ICE server details.
        /// </summary>
        /// <returns>
        /// The string representation.
        /// </returns>
        public override string ToString()
        {
            return $"[{nameof(IceServerDetails)}: {nameof(HostName)}='{HostName}', {nameof(Port)}='{Port}', {nameof(Transport)}='{Transport}', {nameof(Protocol)}='{Protocol}']";
        }
    }
}
