/*
 * Builds the two asynchronous operations behind group search: one that updates the directory
 * searcher from a configuration, and one that searches for a term. Both take an
 * ActiveDirectoryGroupSearchManagerStateProvider, the state the two operations share.
 */
using System.Collections.Generic;
using System.Threading;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Host.Data.Configuration.Ucma;

namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
    internal interface IActiveDirectoryGroupSearchManagerAsyncOperationFactory
    {
        IAsyncOperation<object> CreateUpdateActiveDirectorySearcherAsyncOperation(
            IReadOnlyUcmaAdaptorConfiguration configuration,
            ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider);

        /// <summary>
        /// Only the search operation takes a cancellation token.
        /// </summary>
        IAsyncOperation<IEnumerable<string>> CreateSearchActiveDirectoryGroupsAsyncOperation(
            string searchTerm,
            ActiveDirectoryGroupSearchManagerStateProvider groupSearchManagerStateProvider,
            CancellationToken cancellationToken);
    }
}
