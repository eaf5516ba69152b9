/*
 * Pairs a user id with a sequence of that user's metadata entries.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    public interface IUserMetadataUpdate
    {
        string UserId { get; }

        IEnumerable<IUserMetadata> Metadata { get; }
    }
}
