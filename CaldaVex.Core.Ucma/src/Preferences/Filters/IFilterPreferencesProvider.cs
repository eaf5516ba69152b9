/*
 * Two interfaces with the same members, for loading filter preferences and for adding, removing
 * and updating filters. Each change has a matching event, so subscribers learn about added,
 * removed and updated filters. Unlike the contact interfaces, the change methods return a plain
 * Task with no result object. Both are disposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Filters;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    internal interface IFilterPreferencesProvider : IDisposable
    {
        event EventHandler<FilterAddedEventArgs> FilterAdded;
        event EventHandler<FilterRemovedEventArgs> FilterRemoved;
        event EventHandler<FilterUpdatedEventArgs> FilterUpdated;

        Task<IEnumerable<IFilterPreference>> LoadFiltersAsync(bool forceLatest);

        Task AddFiltersAsync(IEnumerable<IFilterPreference> filters);
        Task RemoveFiltersAsync(IEnumerable<string> filterIds);
        Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters);
    }

    /// <summary>
    /// The public strategy copies the internal provider's events and methods one for one, so a
    /// provider can pass each call straight through to it.
    /// </summary>
    public interface IFilterPreferencesLoadSaveStrategy : IDisposable
    {
        event EventHandler<FilterAddedEventArgs> FilterAdded;
        event EventHandler<FilterRemovedEventArgs> FilterRemoved;
        event EventHandler<FilterUpdatedEventArgs> FilterUpdated;

        Task<IEnumerable<IFilterPreference>> LoadFiltersAsync(bool forceLatest);

        Task AddFiltersAsync(IEnumerable<IFilterPreference> filters);
        Task RemoveFiltersAsync(IEnumerable<string> filterIds);
        Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters);
    }
}
