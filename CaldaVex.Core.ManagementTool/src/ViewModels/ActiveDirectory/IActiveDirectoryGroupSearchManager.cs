/*
 * Searches directory groups by a term asynchronously and returns the results as strings.
 * SetActiveDirectoryConfiguration supplies the settings that the search uses, and the manager is
 * released through IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Host.Data.Configuration.Ucma;

namespace CaldaVex.Core.ManagementTool.ViewModels.ActiveDirectory
{
    internal interface IActiveDirectoryGroupSearchManager : IDisposable
    {
        Task<IEnumerable<string>> SearchGroupsAsync(string searchTerm, CancellationToken cancellationToken);
        void SetActiveDirectoryConfiguration(IReadOnlyUcmaAdaptorConfiguration configuration);
    }
}
