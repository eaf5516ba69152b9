using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    /// <summary>
    /// This class provides a filter preference loading and saving strategy that uses <see cref="T:IFilterPreferencesProvider"/>
    /// to load and save filters. When it is not being used it will be disposed.
    /// </summary>
    internal sealed class FilterPreferencesLoadSaveStrategy : IFilterPreferencesLoadSaveStrategy
    {
        /// <summary>
        /// The filter preferences provider used to load and save filters.
        /// </summary>
        private readonly IFilterPreferencesProvider filterPreferencesProvider;

        /// <summary>
        /// Constructor that takes filter preferences provider as input.
        /// </summary>
        /// <param name="filterPreferencesProvider">The filter preferences provider to use.</param>
        public FilterPreferencesLoadSaveStrategy(IFilterPreferencesProvider filterPreferencesProvider)
        {
            // The provider is owned by this strategy and is disposed with it.
            AssertionHelper.NotNull(filterPreferencesProvider, "filterPreferencesProvider");

            this.filterPreferencesProvider = filterPreferencesProvider;
        }

        /// <summary>
        /// Exposes an event that fires when a filter is added.
        /// </summary>
        public event EventHandler<FilterAddedEventArgs> FilterAdded
        {
            // Handlers are attached straight to the provider, so the event sender is the provider,
            // not this strategy. Removal must go through the same path.
            add { this.filterPreferencesProvider.FilterAdded += value; }
            remove { this.filterPreferencesProvider.FilterAdded -= value; }
        }

        /// <summary>
        /// Exposes an event that fires when a filter is removed.
        /// </summary>
        public event EventHandler<FilterRemovedEventArgs> FilterRemoved
        {
            // Forwarded to the provider in the same way as FilterAdded.
            add { this.filterPreferencesProvider.FilterRemoved += value; }
            remove { this.filterPreferencesProvider.FilterRemoved -= value; }
        }

        /// <summary>
        /// Exposes an event that fires when filters are updated.
        /// </summary>
        public event EventHandler<FilterUpdatedEventArgs> FilterUpdated
        {
            // Forwarded to the provider in the same way as FilterAdded.
            add { this.filterPreferencesProvider.FilterUpdated += value; }
            remove { this.filterPreferencesProvider.FilterUpdated -= value; }
        }

        /// <summary>
        /// Call <see cref="F:Dispose"/> to dispose of this instance.
        /// </summary>
        public void Dispose()
        {
            // Disposes the provider passed in, so it must not be shared with another owner that
            // still uses it.
            this.filterPreferencesProvider.Dispose();
        }

        /// <summary>
        /// Loads filter preferences from the underlying data store asynchronously.
        /// </summary>
        /// <param name="forceLatest">A boolean that indicates whether the latest filters should be loaded from the underlying data store.</param>
        /// <returns>A task that produces an enumerable containing all filter preferences on successful completion.</returns>
        public Task<IEnumerable<IFilterPreference>> LoadFiltersAsync(bool forceLatest)
        {
            // No null check is needed for a bool; the task comes from the provider unchanged,
            // including any fault.
            return this.filterPreferencesProvider.LoadFiltersAsync(forceLatest);
        }

        /// <summary>
        /// Adds filter preferences asynchronously.
        /// </summary>
        /// <param name="filters">An <see cref="T:System.Collections.Generic.IEnumerable`1"/> that specifies the filter preferences to add.</param>
        /// <returns>A task that's awaited until completion.</returns>
        public Task AddFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            // Null is rejected here. An empty list is passed through to the provider.
            AssertionHelper.NotNull(filters, "filters");

            return this.filterPreferencesProvider.AddFiltersAsync(filters);
        }

        /// <summary>
        /// Removes filter preferences asynchronously.
        /// </summary>
        /// <param name="filterIds">An <see cref="T:System.Collections.Generic.IEnumerable`1"/> that specifies the IDs of the filters to remove.</param>
        /// <returns>A task that's awaited until completion.</returns>
        public Task RemoveFiltersAsync(IEnumerable<string> filterIds)
        {
            // Null is rejected here. An empty list is passed through to the provider.
            AssertionHelper.NotNull(filterIds, "filterIds");

            return this.filterPreferencesProvider.RemoveFiltersAsync(filterIds);
        }

        /// <summary>
        /// Updates filter preferences asynchronously.
        /// </summary>
        /// <param name="filters">An <see cref="T:System.Collections.Generic.IEnumerable`1"/> that specifies the filter preferences to update.</param>
        /// <returns>A task that's awaited until completion.</returns>
        public Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            // Null is rejected here. An empty list is passed through to the provider.
            AssertionHelper.NotNull(filters, "filters");

            return this.filterPreferencesProvider.UpdateFiltersAsync(filters);
        }
    }
}
