// Stand-in for the internal collaboration types of Microsoft UCMA 5.0 that the UCMA 5.0 adapter (part 006) reaches
// (namespace Microsoft.Rtc.Internal.Collaboration): media relay tokens and file transfer call options.
using System;
using System.Collections.Generic;
using Microsoft.Rtc.Collaboration;

namespace Microsoft.Rtc.Internal.Collaboration
{
    public enum RelayLocation { Internet, Intranet, All }

    public class MediaRelay
    {
        internal MediaRelay(string host, int tcpPort, int udpPort, RelayLocation location)
        {
            Host = host;
            TcpPort = tcpPort;
            UdpPort = udpPort;
            Location = location;
        }

        public string Host { get; }
        public RelayLocation Location { get; }
        public int TcpPort { get; }
        public int UdpPort { get; }
    }

    public class MediaRelayToken
    {
        internal MediaRelayToken(IEnumerable<MediaRelay> mediaRelays, string userName, string password, int duration)
        {
            MediaRelays = new List<MediaRelay>(mediaRelays);
            UserName = userName;
            Password = password;
            Duration = duration;
        }

        public int Duration { get; }
        public IEnumerable<MediaRelay> MediaRelays { get; }
        public string Password { get; }
        public string UserName { get; }
    }

    /// <summary>The file offered by a file transfer call; the stand-in routes the call without reading the file's details.</summary>
    public class FileTransferCallEstablishOptions : CallEstablishOptions
    {
        public FileTransferCallEstablishOptions(string fileName, long fileSize, string fileTransferId, LocalEndpoint endpoint, int requestId)
        {
        }
    }
}
