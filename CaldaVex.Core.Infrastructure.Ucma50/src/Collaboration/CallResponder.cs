using Microsoft.Rtc.Collaboration;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
	// there's no need for a separation between the interface and the object
	// implementing it, so make this type internal sealed to ensure that it
	// can't be subclassed
	internal sealed class CallResponder : ICallResponder
	{
		private readonly CallMessageReceivedEventArgs callMessageReceivedEventArgs;

		public CallResponder(CallMessageReceivedEventArgs callMessageReceivedEventArgs)
		{
			AssertionHelper.NotNull(callMessageReceivedEventArgs, "callMessageReceivedEventArgs");
			this.callMessageReceivedEventArgs = callMessageReceivedEventArgs;
		}

		public void SendResponse(int responseCode)
		{
			// Rejects negative codes; the upper bound equals int.MaxValue, so only the lower bound
			// of 0 can ever fail.
			AssertionHelper.InRange(0L, int.MaxValue, responseCode, "responseCode");
			callMessageReceivedEventArgs.SendResponse(responseCode);
		}
	}
}
