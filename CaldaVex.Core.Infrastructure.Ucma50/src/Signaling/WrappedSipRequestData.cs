using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Infrastructure.Ucma50.Signaling
{
    // there's no need for a separation between the interface and the object
    // implementing it, so make this type internal sealed to ensure that it
    // can't be subclassed
    internal sealed class WrappedSipRequestData : IWrappedSipRequestData
    {
        private readonly SipRequestData sipRequestData;

        /// <summary>
        /// No null check, so a null SipRequestData only fails when a method is first called.
        /// </summary>
        internal WrappedSipRequestData(SipRequestData sipRequestData)
        {
            this.sipRequestData = sipRequestData;
        }

        public string GetMessageBodyString()
        {
            return sipRequestData.GetMessageBodyString();
        }

        public IEnumerable<string> GetMessageSignalingHeaders()
        {
            // Returns header names only, lazily; duplicates are kept, and the vendor collection is
            // enumerated each time the result is iterated.
            return sipRequestData.SignalingHeaders.Select(sh => sh.Name);
        }
    }
}
