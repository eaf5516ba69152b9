/*
 * Carries a call ID and its SDP offer for a received call offer; both must be non-null and
 * non-empty.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
	using System;

	using CaldaVex.Core.Common.Runtime;

	public sealed class CallOfferReceivedEventArgs : EventArgs
	{
		public CallOfferReceivedEventArgs(string callId, string offer)
		{
			AssertionHelper.NotNullOrEmpty(callId, "callId");
			AssertionHelper.NotNullOrEmpty(offer, "offer");

			this.CallId = callId;
			this.Offer = offer;
		}

		public string CallId { get; }

		public string Offer { get; }
	}
}
