/*
 * Contract that combines an original metadata sequence with updated metadata into one resulting
 * sequence.
 */
using System.Collections.Generic;

using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IUserMetadataMerger
    {
        IEnumerable<IUserMetadata> MergeMetadata(IEnumerable<IUserMetadata> originalMetadata, IEnumerable<IUserMetadata> updatedMetadata);
    }
}
