// Stand-in for the internal collaboration types of Microsoft UCMA 5.0 that the UCMA 5.0 adapter (`CaldaVex.Core.Infrastructure.Ucma50`) reaches
// (namespace Microsoft.Rtc.Internal.Collaboration): media relay tokens and file transfer call options (the file offered in the invitation).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Mime;
using System.Text;
using System.Xml.Linq;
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

    /// <summary>The file offered by a file transfer call: its invitation carries the file as a publishFile request.</summary>
    public class FileTransferCallEstablishOptions : CallEstablishOptions
    {
        private static readonly XNamespace FileTransferNamespace = "http://schemas.microsoft.com/rtc/2009/05/filetransfer";

        public FileTransferCallEstablishOptions(string fileName, long fileSize, string fileTransferId, LocalEndpoint endpoint, int requestId)
        {
            var request = new XElement(FileTransferNamespace + "request", new XAttribute("requestId", requestId),
                new XElement(FileTransferNamespace + "publishFile",
                    new XElement(FileTransferNamespace + "fileInfo",
                        new XElement(FileTransferNamespace + "id", fileTransferId),
                        new XElement(FileTransferNamespace + "name", fileName),
                        new XElement(FileTransferNamespace + "size", fileSize))));
            byte[] body = Encoding.UTF8.GetBytes(request.ToString(SaveOptions.DisableFormatting));
            CustomMimeParts = new Collection<MimePartContentDescription>
            {
                new MimePartContentDescription(new ContentType("application/ms-filetransfer+xml"), body) { ContentTransferEncoding = "8bit" }
            };
        }
    }
}
