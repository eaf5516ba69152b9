/*
 * Adapts UCMA's presence instance ID generation to the wrapper interface: it rejects a null id,
 * then passes the id and mask bit count straight to PresenceCategory.GenerateInstanceId.
 */
#region Using Directives

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

#endregion

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence
{
	internal sealed class WrappedInstanceIdGenerator : IWrappedInstanceIdGenerator
	{
		#region Implementation of IWrappedInstanceIdGenerator

		public long CreateInstanceId(string id, int numberOfBitsInMask)
		{
			AssertionHelper.NotNull(id, "id");
			return Microsoft.Rtc.Collaboration.Presence.PresenceCategory.GenerateInstanceId(id, numberOfBitsInMask);
		}

		#endregion
	}
}
