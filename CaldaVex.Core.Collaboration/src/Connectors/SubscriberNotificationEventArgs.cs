using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Collaboration.Connectors {

	/// <summary>
	/// Represents information about a subscriber's presence,
	/// contains information about user's presence
	/// </summary>
	public sealed class SubscriberNotificationEventArgs : EventArgs {
		/// <summary>
		/// Initializes a new instance of the <see cref="SubscriberNotificationEventArgs"/> class.
		/// </summary>
		/// <param name="subscribers">The subscribers.</param>
		public SubscriberNotificationEventArgs(IEnumerable<User> subscribers) {
			// The sequence must be non-null but may be empty. It is stored without a copy.
			AssertionHelper.NotNull(subscribers, nameof(subscribers));
			Subscribers = subscribers;
		}

		/// <summary>
		/// Gets the subscribers.
		/// </summary>
		public IEnumerable<User> Subscribers { get; }
	}
}
