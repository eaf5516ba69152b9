/*
 * Event data reporting whether the user with the given id is now subscribed; neither value is
 * validated.
 */
using System;

namespace CaldaVex.Core.Ucma.Presence
{
	internal sealed class UserSubscriptionStateChangedEventArgs : EventArgs
	{
		public UserSubscriptionStateChangedEventArgs(string userId, bool isSubscribed)
		{
			this.UserId = userId;
			this.IsSubscribed = isSubscribed;
		}

		public string UserId { get; }

		public bool IsSubscribed { get; }
	}
}
