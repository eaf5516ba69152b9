/*
 * Contract that asynchronously resolves the metadata items of a single user id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IUserMetadataResolver
    {
        Task<IEnumerable<IUserMetadata>> GetUserMetadataAsync(string userId);
    }
}
