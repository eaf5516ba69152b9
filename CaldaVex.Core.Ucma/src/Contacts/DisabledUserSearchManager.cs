/*
 * Used where user search is unsupported: disposing does nothing, and SearchUsersAsync throws
 * NotSupportedException directly at the call instead of returning a faulted task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency.Tap;

namespace CaldaVex.Core.Ucma.Contacts
{
    internal sealed class DisabledUserSearchManager : IUserSearchManager
    {
        public void Dispose()
        {
        }

        public Task<IncrementalOperationResult<string, User>> SearchUsersAsync(string searchTerm, IProgress<QueryProgressNotification<string, User>> progressHandler, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("Searching users is not supported by this connector.");
        }
    }
}
