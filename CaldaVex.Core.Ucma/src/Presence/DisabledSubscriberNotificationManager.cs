/*
 * Stands in for a subscriber notification manager when this feature is off: its event accepts and
 * drops every handler, so none is ever invoked, and disposal releases nothing.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Presence
{
	/// <summary>
	/// Default thread-safe implementation of <see cref="ISubscriberNotificationManager"/>.
	/// </summary>
	internal sealed class DisabledSubscriberNotificationManager : ISubscriberNotificationManager
	{
		/// <inheritdoc />
		public event EventHandler<SubscriberNotificationEventArgs> SubscriberNotificationReceived
		{
			// Handlers are discarded rather than stored, so there is no invocation list to raise.
			add { }
			// Removal does nothing, since no handler was ever kept.
			remove { }
		}

		/// <inheritdoc />
		public void Dispose()
		{
		}
	}
}
