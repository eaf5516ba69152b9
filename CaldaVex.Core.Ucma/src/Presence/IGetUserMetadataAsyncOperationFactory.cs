/*
 * Contract for building an asynchronous operation that queries user metadata through a given query
 * strategy and external metadata provider, reporting partial results to a progress handler.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IGetUserMetadataAsyncOperationFactory
    {
        IAsyncOperation<IncrementalOperationResult<string, IUserMetadataUpdate>> CreateOperation(IEnumerable<string> userIds, IUserMetadataQueryStrategy userMetadataQueryStrategy, IExternalUserMetadataProvider externalUserMetadataProvider, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler);
    }
}
