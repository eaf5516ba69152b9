/*
 * Contract for building an asynchronous operation that gets external users' metadata and reports
 * partial results to a progress handler.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IGetExternalUsersMetadataAsyncOperationFactory
    {
        /// <summary>
        /// The presence subscription manager is passed in on each call, next to the ids and the
        /// progress handler.
        /// </summary>
        IAsyncOperation<IncrementalOperationResult<string, IUserMetadataUpdate>> CreateGetExternalUsersMetadataAsyncOperation(IPresenceSubscriptionManager presenceSubscriptionManager, IEnumerable<string> userIds, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler);
    }
}
