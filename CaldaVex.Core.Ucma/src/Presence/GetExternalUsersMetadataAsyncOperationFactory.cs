/*
 * Stateless factory that returns a new GetExternalUsersMetadataAsyncOperation for the given
 * presence subscription manager, user ids and progress handler on every call.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Presence
{
    internal sealed class GetExternalUsersMetadataAsyncOperationFactory : IGetExternalUsersMetadataAsyncOperationFactory
    {
        public IAsyncOperation<IncrementalOperationResult<string, IUserMetadataUpdate>> CreateGetExternalUsersMetadataAsyncOperation(IPresenceSubscriptionManager presenceSubscriptionManager, IEnumerable<string> userIds, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler)
        {
            // The manager and the ids are checked for null; the progress handler is passed on
            // without a check.
            AssertionHelper.NotNull(presenceSubscriptionManager, "presenceSubscriptionManager");
            AssertionHelper.NotNull(userIds, "userIds");

            return new GetExternalUsersMetadataAsyncOperation(presenceSubscriptionManager, userIds, progressHandler);
        }
    }
}
