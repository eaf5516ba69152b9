/*
 * Wraps exactly one metadata update, which must not be null, as event data.
 */
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Presence
{
	internal sealed class UserMetadataUpdateEventData
	{
		public UserMetadataUpdateEventData(IUserMetadataUpdate userMetadataUpdate)
		{
			AssertionHelper.NotNull(userMetadataUpdate, "userMetadataUpdate");
			this.UserMetadataUpdate = userMetadataUpdate;
		}

		public IUserMetadataUpdate UserMetadataUpdate { get; }
	}
}
