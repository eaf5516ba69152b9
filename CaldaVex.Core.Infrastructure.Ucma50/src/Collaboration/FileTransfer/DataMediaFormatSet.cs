/*
 * Data media format set that accepts a peer offer only when it lists exactly one format, named
 * x-data/90000 with payload type 127, and advertises that same single format locally.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using Microsoft.Rtc.Internal.Collaboration;
using Microsoft.Rtc.Internal.Collaboration.Media;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal class DataMediaFormatSet : MediaFormatSet
    {
        public override MediaFormatSet NegotiateMediaFormats(SdpMediaDescription peerSdpMediaDescription)
        {
            AssertionHelper.NotNull(peerSdpMediaDescription, "peerSdpMediaDescription");

            // A peer description with zero formats or several formats gets null instead of a
            // negotiated set.
            if (peerSdpMediaDescription.MediaFormats.Length != 1)
            {
                return null;
            }

            var mediaFormat = peerSdpMediaDescription.MediaFormats[0];

            // The name comparison ignores case, but the payload type below must match exactly.
            if (!string.Equals(mediaFormat.Name, "x-data/90000", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            if (mediaFormat.PayloadType != 127)
            {
                return null;
            }

            // A fresh instance is returned, and its local lists are rebuilt on every property
            // read.
            return new DataMediaFormatSet();
        }

        public override Int32[] LocalPayloadTypeList
        {
            get
            {
                return new[] { 127 };
            }
        }

        public override SdpMediaFormat[] LocalSdpMediaFormats
        {
            get
            {
                return new[]
                           {
                               new SdpMediaFormat
                                   {
                                       Name = "x-data/90000",
                                       PayloadType = 127
                                   }
                           };
            }
        }

        public override Int32? LocalPTime
        {
            // No packetization time is advertised for this format.
            get { return null; }
        }
    }
}
