/*
 * Contract for selecting the augmentable items from a metadata sequence and for asynchronously
 * augmenting a given user's metadata.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IUserMetadataAugmenter
    {
        Task<IEnumerable<IUserMetadata>> AugmentUserMetadataAsync(IEnumerable<IUserMetadata> userMetadata, string userId);
        IEnumerable<IUserMetadata> GetAugmentableMetadata(IEnumerable<IUserMetadata> userMetadata);
    }
}
