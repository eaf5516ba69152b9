/*
 * Declares a factory contract that builds an asynchronous, incrementally reporting operation for
 * fetching the metadata of many users at once.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IBatchedGetUserMetadataAsyncOperationFactory
    {
        /// <summary>
        /// The batchSize argument is the only input beyond those of the non-batched operation
        /// factory's CreateOperation.
        /// </summary>
        IAsyncOperation<IncrementalOperationResult<string, IUserMetadataUpdate>> CreateOperation(IEnumerable<string> userIds, IUserMetadataQueryStrategy userMetadataQueryStrategy, IExternalUserMetadataProvider externalUserMetadataProvider, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progressHandler, int batchSize);
    }
}
