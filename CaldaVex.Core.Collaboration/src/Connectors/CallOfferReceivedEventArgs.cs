using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Provides <see cref="EventArgs"/> that describe a call offer receipt.
    /// </summary>
    public sealed class CallOfferReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new <see cref="CallOfferReceivedEventArgs"/>.
        /// </summary>
        /// <param name="callId">
        /// The ID of the call which has received an offer.
        /// </param>
        /// <param name="offer">
        /// The call offer.
        /// </param>
        public CallOfferReceivedEventArgs(string callId, string offer)
        {
            // Both the call ID and the offer payload must be non-empty.
            AssertionHelper.NotNullOrEmpty(callId, "callId");
            AssertionHelper.NotNullOrEmpty(offer, "offer");

            CallId = callId;
            Offer = offer;
        }

        /// <summary>
        /// Gets the unique ID of the call which has received an offer.
        /// </summary>
        public string CallId { get; }

        /// <summary>
        /// Gets the underlying call offer.
        /// </summary>
        public string Offer { get; }
    }
}
