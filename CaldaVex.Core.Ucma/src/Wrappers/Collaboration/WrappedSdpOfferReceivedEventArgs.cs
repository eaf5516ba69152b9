/*
 * Event data carrying a received SDP offer string, stored unchecked and read-only.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public sealed class WrappedSdpOfferReceivedEventArgs : EventArgs
    {
        public WrappedSdpOfferReceivedEventArgs(string offer)
        {
            this.Offer = offer;
        }

        public string Offer { get; }
    }
}
