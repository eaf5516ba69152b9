using Microsoft.Rtc.Internal.Collaboration.Media;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    // Could use "m=message" but that seems to cause UCMA to hang when transitioning into LocalEarlyMedia transition for an outbound call.
    internal sealed class ExtendedIceV19SdpMediaDescription : IceV19SdpMediaDescription
    {
        /// <summary>
        /// Advertises the data stream over TCP with secure RTP instead of a message media line.
        /// </summary>
        public ExtendedIceV19SdpMediaDescription()
        {
            TransportProtocol = "TCP/RTP/SAVP";
        }
    }
}
