using CaldaVex.Core.Ucma.Wrappers.Utilities;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Represents a RAD (Remote Attribute Delivery) View.
    /// </summary>
    public interface IWrappedRemotePresenceView : IEventWrapper
    {
        /// <summary>
        /// Occurs when a presence notification is received for a <see cref="IWrappedRemotePresentity"/> available on a <see cref="IWrappedRemotePresenceView"/> subscription.
        /// </summary>
        event EventHandler<WrappedRemotePresentitiesNotificationEventArgs>? PresenceNotificationReceived;

        /// <summary>
        /// Occurs when the subscription state changes of an underlying subscription of a <see cref="IWrappedRemotePresenceView"/> instance.
        /// </summary>
        event EventHandler<WrappedRemoteSubscriptionStateChangedEventArgs>? SubscriptionStateChanged;

        /// <summary>
        /// Starts subscribing to presence information for a collection of <paramref name="targets"/>.
        /// </summary>
        /// <param name="targets">A collection of subscription targets.</param>
        void StartSubscribingToPresentities(IEnumerable<WrappedRemotePresentitySubscriptionTarget> targets);

        /// <summary>
        /// Starts unsubscribing to presence information target URIs within the <paramref name="uris"/> collection.
        /// </summary>
        /// <param name="uris">A collection of SIP URIs.</param>
        void StartUnsubscribingToPresentities(IEnumerable<string> uris);

        /// <summary>
        /// Ends every underlying subscription of this view; the task completes once termination has
        /// finished.
        /// </summary>
        Task TerminateAsync();
    }
}
