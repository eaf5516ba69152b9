/*
 * Creates an async operation, with a bool result, that augments user metadata for a given user id,
 * using an augmenter and an event receival provider of metadata updates.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IAugmentUserMetadataAsyncOperationFactory
    {
        IAsyncOperation<bool> CreateAugmentUserMetadataAsyncOperation(IUserMetadataAugmenter userMetadataAugmenter, IEventReceivalProvider<IUserMetadataUpdate> eventReceivalProvider, IEnumerable<IUserMetadata> userMetadata, string userId);
    }
}
