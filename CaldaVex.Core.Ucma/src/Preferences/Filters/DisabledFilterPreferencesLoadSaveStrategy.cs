using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Filters;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    /// <summary>
    /// This class provides a filter preference loading and saving strategy that does not support any filter preferences.
    /// This is intended for use when the filter preference management feature is disabled.
    /// </summary>
    internal sealed class DisabledFilterPreferencesLoadSaveStrategy : IFilterPreferencesLoadSaveStrategy
    {
        /// <summary>
        /// Exposes an event that fires when a filter is added.
        /// </summary>
        /// <remarks>
        /// This event never fires, because filters will never be added using this strategy.
        /// </remarks>
        public event EventHandler<FilterAddedEventArgs> FilterAdded
        {
            // Handlers are discarded rather than stored, so subscribing holds no reference to the
            // subscriber and unsubscribing a handler that was never added is harmless.
            add { }
            remove { }
        }

        /// <summary>
        /// Exposes an event that fires when a filter is removed.
        /// </summary>
        /// <remarks>
        /// This event never fires, because filters will never be removed using this strategy.
        /// </remarks>
        public event EventHandler<FilterRemovedEventArgs> FilterRemoved
        {
            // Same as FilterAdded: nothing is stored, so no subscriber is kept alive by this
            // instance.
            add { }
            remove { }
        }

        /// <summary>
        /// Exposes an event that fires when filters are updated.
        /// </summary>
        /// <remarks>
        /// This event never fires, because filters will never be updated using this strategy.
        /// </remarks>
        public event EventHandler<FilterUpdatedEventArgs> FilterUpdated
        {
            // Same as FilterAdded: subscriptions are dropped without being kept.
            add { }
            remove { }
        }

        /// <summary>
        /// Call <see cref="F:Dispose"/> to dispose of this instance.
        /// </summary>
        public void Dispose()
        {
            // No-op as there is nothing to dispose.
        }

        /// <summary>
        /// Loads filter preferences from the underlying data store asynchronously.
        /// </summary>
        /// <param name="forceLatest">A boolean that indicates whether the latest filters should be loaded from the underlying data store.</param>
        /// <returns>A task that produces an enumerable containing all filter preferences on successful completion.</returns>
        public Task<IEnumerable<IFilterPreference>> LoadFiltersAsync(bool forceLatest)
        {
            // Return an empty enumerable.
            return Task.FromResult(Enumerable.Empty<IFilterPreference>());
        }

        /// <summary>
        /// Adds filter preferences asynchronously.
        /// </summary>
        /// <param name="filters">An <see cref="T:System.Collections.Generic.IEnumerable`1"/> that specifies the filter preferences to add.</param>
        /// <returns>A task that's awaited until completion.</returns>
        public Task AddFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            // Throws synchronously instead of returning a faulted task, so callers see the
            // exception at the call itself, before any await. Callers must check whether filter
            // management is enabled before trying to add.
            throw new NotSupportedException("The disabled filter preferences strategy does not support adding filters.");
        }

        /// <summary>
        /// Removes filter preferences asynchronously.
        /// </summary>
        /// <param name="filterIds">An <see cref="T:System.Collections.Generic.IEnumerable`1"/> that specifies the IDs of the filters to remove.</param>
        /// <returns>A task that's awaited until completion.</returns>
        public Task RemoveFiltersAsync(IEnumerable<string> filterIds)
        {
            // Throws at the call rather than through the returned task; an empty ID list still
            // throws.
            throw new NotSupportedException("The disabled filter preferences strategy does not support removing filters.");
        }

        /// <summary>
        /// Updates filter preferences asynchronously.
        /// </summary>
        /// <param name="filters">An <see cref="T:System.Collections.Generic.IEnumerable`1"/> that specifies the filter preferences to update.</param>
        /// <returns>A task that's awaited until completion.</returns>
        public Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            // Throws at the call rather than through the returned task; an empty filter list still
            // throws.
            throw new NotSupportedException("The disabled filter preferences strategy does not support updating filters.");
        }
    }
}
