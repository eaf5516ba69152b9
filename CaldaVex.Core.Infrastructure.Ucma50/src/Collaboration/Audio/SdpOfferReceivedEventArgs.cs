/*
 * Carries an incoming SDP offer and its exchange reason to RemoteOfferReceived subscribers, while
 * the provider's answer request waits for SetLocalAnswer; a null offer is rejected.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio
{
    using System;
    using Microsoft.Rtc.Collaboration;
    using Microsoft.Rtc.Collaboration.ComponentModel;
    using CaldaVex.Core.Common.Runtime;
    public sealed class SdpOfferReceivedEventArgs : EventArgs
    {
        public SdpOfferReceivedEventArgs(
            SdpOffer sdpOffer,
            SdpOfferAnswerReason reason)
        {
            AssertionHelper.NotNull(sdpOffer, "sdpOffer");
            this.Offer = sdpOffer;
            this.Reason = reason;
        }
        public SdpOfferAnswerReason Reason { get; }
        public SdpOffer Offer { get; }
    }
}
