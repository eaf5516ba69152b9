using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// <see cref="EventArgs"/> class for events that indicate the reception of notifications by a
    /// presence source about remote presentities for which the local platform has a current active subscription.
    /// </summary>
    public sealed class WrappedRemotePresentitiesNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedRemotePresentitiesNotificationEventArgs"/> class.
        /// </summary>
        /// <param name="notifications">A <see cref="IEnumerable{T}"/> instance that contains <see cref="WrappedRemotePresentityNotification"/> that reports presence notifications.</param>
        /// <exception cref="ArgumentNullException"><paramref name="notifications"/> is <see langword="null"/>.</exception>
        public WrappedRemotePresentitiesNotificationEventArgs(IEnumerable<WrappedRemotePresentityNotification> notifications)
        {
            // An empty sequence is allowed; only null is rejected.
            AssertionHelper.NotNull(notifications, nameof(notifications));

            // The sequence is stored without being materialised, so a lazy query runs once for
            // each reader.
            this.Notifications = notifications;
        }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> instance that contains <see cref="WrappedRemotePresentityNotification"/> that reports presence notifications.
        /// </summary>
        /// <value>
        /// An <see cref="IEnumerable{T}"/> value that contains <see cref="WrappedRemotePresentityNotification"/> that reports presence notifications.
        /// </value>
        public IEnumerable<WrappedRemotePresentityNotification> Notifications { get; }
    }
}
