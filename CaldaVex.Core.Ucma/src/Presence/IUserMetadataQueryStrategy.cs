/*
 * Contract for querying several users' metadata. The returned task carries no value, so results
 * arrive only as batches reported to the progress handler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IUserMetadataQueryStrategy
    {
        Task QueryUserMetadataAsync(IEnumerable<string> userIds, IProgress<IEnumerable<UserMetadataQueryResult>> progressHandler);
    }
}
