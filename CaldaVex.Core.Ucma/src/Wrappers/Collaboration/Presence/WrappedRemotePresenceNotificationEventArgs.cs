using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate the reception of notifications by a
    /// presence source about remote presentities for which the local platform has a current active subscription.
    /// </summary>
    public sealed class WrappedRemotePresenceNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedRemotePresenceNotificationEventArgs"/> class.
        /// </summary>
        /// <param name="notifications">A <see cref="IEnumerable{T}"/> instance that contains <see cref="WrappedRemotePresentityNotificationData"/> that reports presence notifications.</param>
        /// <exception cref="ArgumentNullException"><paramref name="notifications"/> is <see langword="null"/>.</exception>
        public WrappedRemotePresenceNotificationEventArgs(IEnumerable<WrappedRemotePresentityNotificationData> notifications)
        {
            // An empty sequence is allowed and simply means the event carries no notifications.
            AssertionHelper.NotNull(notifications, nameof(notifications));

            this.Notifications = notifications;
        }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> instance that contains <see cref="WrappedRemotePresentityNotificationData"/> that reports presence notifications.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> value that contains <see cref="WrappedRemotePresentityNotificationData"/> that reports presence notifications.
        /// </value>
        public IEnumerable<WrappedRemotePresentityNotificationData> Notifications { get; }
    }
}
