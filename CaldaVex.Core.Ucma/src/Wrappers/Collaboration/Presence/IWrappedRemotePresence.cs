using CaldaVex.Core.Ucma.Wrappers.Utilities;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Represents an entity that manages <see cref="IWrappedRemotePresentity"/> objects.
    /// Subscriber and presence protocols are abstracted away.
    /// </summary>
    public interface IWrappedRemotePresence : IEventWrapper
    {
        /// <summary>
        /// Occurs when a notification is received regarding a <see cref="IWrappedRemotePresentity"/>'s presence.
        /// </summary>
        event EventHandler<WrappedRemotePresenceNotificationEventArgs>? PresenceNotificationReceived;

        /// <summary>
        /// Occurs when the subscription state changes for an underlying subscription of an <see cref="IWrappedRemotePresentity"/> managed by this object.
        /// </summary>
        event EventHandler<WrappedRemotePresenceSubscriptionStateChangedEventArgs>? PresenceSubscriptionStateChanged;

        /// <summary>
        /// Adds subscription targets to the underlying <see cref="IWrappedRemotePresentity"/> managed by this object.
        /// </summary>
        /// <param name="targets">One or more subscription targets to add.</param>
        /// <returns>A task that represents the asynchronous work.</returns>
        Task AddTargetsAsync(IEnumerable<WrappedRemotePresentitySubscriptionTarget> targets);

        /// <summary>
        /// Removes a subscription target from the underlying <see cref="IWrappedRemotePresentity"/> managed by this object.
        /// Triggers the unsubscription of underlying subscriptions of the <see cref="IWrappedRemotePresentity"/>.
        /// </summary>
        /// <param name="uri">The SIP URI of the subscription target to remove.</param>
        /// <returns>A task that represents the asynchronous work.</returns>
        Task RemoveTargetAsync(string uri);

        /// <summary>
        /// Administers a one-time polling subscription to obtain presence information about a collection of <paramref name="targets"/>.
        /// </summary>
        /// <param name="targets">A collection of SIP URIs of subscription targets.</param>
        /// <param name="categories">A collection of unique identifiers of presence categories.</param>
        /// <param name="queryResultHandler">An event handler that is triggered when a query result is returned.</param>
        /// <returns>A task, containing presence notification data for each target, that represents the asynchronous work.</returns>
        Task<IEnumerable<WrappedRemotePresentityNotificationData>> QueryPresenceAsync(IEnumerable<string> targets, IEnumerable<string> categories, EventHandler<WrappedRemotePresenceNotificationEventArgs>? queryResultHandler);
    }
}
