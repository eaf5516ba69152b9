/*
 * Disposable contract for subscribing to and unsubscribing from users' presence. It raises events
 * for received remote metadata, failed subscriptions and changes in subscription state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IPresenceSubscriptionManager : IDisposable
    {
        event EventHandler<RemoteUserMetadataReceivedEventArgs> UserMetadataReceived;
        event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;
        event EventHandler<UserSubscriptionStateChangedEventArgs> UserSubscriptionStateChanged;

        /// <summary>
        /// One subscription mode is given per call, so it applies to every id in the batch.
        /// </summary>
        Task SubscribeAsync(IEnumerable<string> userIds, SubscriptionMode subscriptionMode);
        Task UnsubscribeAsync(IEnumerable<string> userIds);
    }
}
