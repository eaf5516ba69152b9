/*
 * Carries a remote SDP answer and the reason for the offer/answer exchange from
 * RelayingMediaProvider to RemoteAnswerReceived subscribers; a null answer is rejected at
 * construction.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio
{
    using System;
    using Microsoft.Rtc.Collaboration;
    using Microsoft.Rtc.Collaboration.ComponentModel;
    using CaldaVex.Core.Common.Runtime;
    public sealed class SdpAnswerReceivedEventArgs : EventArgs
    {
        public SdpAnswerReceivedEventArgs(
            SdpAnswer spdAnswer,
            SdpOfferAnswerReason reason)
        {
            AssertionHelper.NotNull(spdAnswer, "spdAnswer");
            this.Answer = spdAnswer;
            this.Reason = reason;
        }
        public SdpOfferAnswerReason Reason { get; }
        public SdpAnswer Answer { get; }
    }
}
