/*
 * Disposable contract for fetching external users' metadata, which reports partial results through
 * a progress handler and returns an incremental result over string user ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.Presence
{
    internal interface IExternalUserMetadataProvider : IDisposable
    {
        Task<IncrementalOperationResult<string, IUserMetadataUpdate>> GetExternalUserMetadataAsync(IEnumerable<string> externalUserIds, IProgress<QueryProgressNotification<string, IUserMetadataUpdate>> progress);
    }
}
