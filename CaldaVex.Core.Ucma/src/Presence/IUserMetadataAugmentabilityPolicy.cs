/*
 * Decides, for each metadata item, whether it may be augmented.
 */
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IUserMetadataAugmentabilityPolicy
    {
        bool IsUserMetadataAugmentable(IUserMetadata userMetadata);
    }
}
