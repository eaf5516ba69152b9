using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate that the state of a remote presence subscription has changed.
    /// </summary>
    public sealed class WrappedRemotePresenceSubscriptionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedRemotePresenceSubscriptionStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="notifications">A <see cref="IDictionary{TKey, TValue}"/> instance that indicates Multiple subscription state change events..</param>
        /// <exception cref="ArgumentNullException"><paramref name="notifications"/> is <see langword="null"/>.</exception>
        public WrappedRemotePresenceSubscriptionStateChangedEventArgs(IDictionary<WrappedRealTimeAddress, WrappedPresenceSubscriptionStateChangedEventArgs> notifications)
        {
            // The dictionary is keyed by address, so each address appears at most once in a single
            // event.
            AssertionHelper.NotNull(notifications, nameof(notifications));

            // The dictionary is shared by reference, so changes to it are visible to every handler
            // that holds this event.
            this.Notifications = notifications;
        }

        /// <summary>
        /// Gets an <see cref="IDictionary{TKey, TValue}"/> instance that indicates Multiple subscription state change events.
        /// </summary>
        /// <value>
        /// An <see cref="IDictionary{TKey, TValue}"/> instance that indicates Multiple subscription state change events.
        /// </value>
        public IDictionary<WrappedRealTimeAddress, WrappedPresenceSubscriptionStateChangedEventArgs> Notifications { get; }
    }
}
