/*
 * Stands in for remote presence on UCMA 5.0, where direct queries and target subscriptions are
 * unavailable. Both events accept and discard handlers, UnregisterEventHandlers has nothing to
 * detach, and every operation throws NotSupportedException.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;

#endregion

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Presence
{
	internal sealed class WrappedRemotePresence : IWrappedRemotePresence
	{
		#region IWrappedRemotePresence Members

		/// <summary>
		/// The empty accessors mean neither event is ever raised.
		/// </summary>
		public event EventHandler<WrappedRemotePresenceNotificationEventArgs>			PresenceNotificationReceived	{ add { } remove { } }
		public event EventHandler<WrappedRemotePresenceSubscriptionStateChangedEventArgs>	PresenceSubscriptionStateChanged	{ add { } remove { } }

		public void UnregisterEventHandlers()
		{
		}

		/// <summary>
		/// These methods are not async, so the exception is thrown at the call site rather than
		/// stored in a returned task.
		/// </summary>
		public Task AddTargetsAsync(IEnumerable<WrappedRemotePresentitySubscriptionTarget> targets)
		{
			throw new NotSupportedException("Querying of presence directly is not supported on the UCMA 5.0 platform.");
		}

		public Task RemoveTargetAsync(string uri)
		{
			throw new NotSupportedException("Querying of presence directly is not supported on the UCMA 5.0 platform.");
		}

		public Task<IEnumerable<WrappedRemotePresentityNotificationData>> QueryPresenceAsync(IEnumerable<string> targets, IEnumerable<string> categories, EventHandler<WrappedRemotePresenceNotificationEventArgs> queryResultHandler)
		{
			throw new NotSupportedException("Querying of presence directly is not supported on the UCMA 5.0 platform.");
		}

		#endregion
	}
}
