/*
 * Disposable contract for remote users' presence. It subscribes them, fetches their metadata on
 * demand with progress reporting, and raises events for received metadata and failed
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Presence;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IRemotePresenceManager : IDisposable
    {
        /// <summary>
        /// This event carries UserMetadataReceivedEventArgs, unlike the subscription manager's
        /// event, which carries RemoteUserMetadataReceivedEventArgs.
        /// </summary>
        event EventHandler<UserMetadataReceivedEventArgs> UserMetadataReceived;
        event EventHandler<UserSubscriptionFailedEventArgs> UserSubscriptionFailed;

        Task SubscribeUsersAsync(IEnumerable<string> userIds, SubscriptionMode subscriptionMode);

        Task<IncrementalOperationResult<string, IUserMetadataUpdate>> GetUserMetadataAsync(IEnumerable<string> userIds, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler);
    }
}
