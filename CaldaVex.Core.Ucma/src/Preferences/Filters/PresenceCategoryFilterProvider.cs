/*
 * Presents filter preferences that are stored as filter settings in a presence category cache.
 * Loads convert the cached settings into preferences. Add, remove and update compare the request
 * with a snapshot of the cache values and pass only the settings that need changing to the cache.
 * The cache's change event is turned back into FilterAdded, FilterRemoved and FilterUpdated, so
 * the effects of a write reach subscribers only when the cache reports the change. Loading waits
 * for the cache to initialize, while the write operations throw if initialization has not
 * completed. Dispose unsubscribes and disposes the cache, so the provider owns it.
 */
namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Filters;

    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design",
        "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "No managed disposable resources." )]
    internal sealed class PresenceCategoryFilterProvider : IFilterPreferencesProvider, IDisposable
    {
        /// <summary>
        /// Each cached value is one filter setting. The cache is both the read source and the
        /// target of every write.
        /// </summary>
        private readonly IPresenceCategorySettingCache<string,IFilterSetting> filterSettingsPresenceCategoryCache;
        private readonly IFilterPreferenceConverter filterPreferenceConverter;
        /// <summary>
        /// Used only when adding filters; updates reuse the instance ID of the existing setting.
        /// </summary>
        private readonly IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator;

        public PresenceCategoryFilterProvider(
            IPresenceCategorySettingCache<string,IFilterSetting> filterSettingsPresenceCategoryCache,
            IFilterPreferenceConverter filterPreferenceConverter,
            IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator )
        {
            AssertionHelper.NotNull( filterSettingsPresenceCategoryCache, nameof( filterSettingsPresenceCategoryCache ) );
            AssertionHelper.NotNull( filterPreferenceConverter, nameof( filterPreferenceConverter ) );
            AssertionHelper.NotNull( instanceIdGenerator, nameof( instanceIdGenerator ) );

            this.filterSettingsPresenceCategoryCache = filterSettingsPresenceCategoryCache;
            this.filterPreferenceConverter = filterPreferenceConverter;
            this.instanceIdGenerator = instanceIdGenerator;

            // Subscribed for the provider's lifetime and removed in Dispose.
            this.filterSettingsPresenceCategoryCache.CachedChanged += this.OnCacheChanged;
        }

        /// <summary>
        /// These three events are raised only from OnCacheChanged, never directly by the write
        /// methods.
        /// </summary>
        public event EventHandler<FilterAddedEventArgs> FilterAdded;
        public event EventHandler<FilterRemovedEventArgs> FilterRemoved;
        public event EventHandler<FilterUpdatedEventArgs> FilterUpdated;

        public async Task<IEnumerable<IFilterPreference>> LoadFiltersAsync( bool forceLatest )
        {
            // Note: Force latest ignored.

            // The cache must have been populated at least once for the filter preferences to be initialised.
            if ( !this.filterSettingsPresenceCategoryCache.InitializationTask.IsCompleted )
            {
                Logger.Verbose( "Awaiting initialization of filter settings presence category cache '{0}' before loading filter preferences.",
                    this.filterSettingsPresenceCategoryCache );
                // If the initialization task faulted or was cancelled, awaiting it rethrows and
                // the load fails.
                await this.filterSettingsPresenceCategoryCache.InitializationTask ;
            }

            // This snapshot is used only for the logged count.
            List<IFilterSetting> cachedFilterSettings = this.filterSettingsPresenceCategoryCache.Values.ToList() ;
            Logger.Verbose( "Loading filters from '{0}' cached filter setting presence category values.",
                cachedFilterSettings.Count ) ;

            // ToList makes the caller's result a fixed list rather than a lazy query over the live
            // cache values.
            return this.filterSettingsPresenceCategoryCache.Values.Select( this.filterPreferenceConverter.ConvertToFilterPreference ).ToList() ;
        }

        /// <summary>
        /// Filters whose Id already exists are skipped silently, not updated. Duplicate Ids within
        /// the input are not merged, so each is converted and sent.
        /// </summary>
        public async Task AddFiltersAsync( IEnumerable<IFilterPreference> filters )
        {
            AssertionHelper.NotNull( filters, nameof( filters ) );

            // Unlike LoadFiltersAsync, this throws InvalidOperationException instead of waiting
            // for initialization.
            this.AssertCacheInitialized( "add filters" ) ;

            List<IFilterSetting> existingFilterSettings = this.filterSettingsPresenceCategoryCache.Values.ToList() ;
            // Matching here is case-sensitive (Ordinal), unlike remove and update. For example,
            // with "Work" cached, adding "work" is treated as new.
            List<IFilterSetting> filterSettingsToAdd =
                filters
                    .Where( filter => !existingFilterSettings.Any( fs => fs.FilterId.Equals( filter.Id, StringComparison.Ordinal ) ) )
                    .Select( filter => this.filterPreferenceConverter.ConvertToFilterSetting( filter, this.instanceIdGenerator ) )
                    .ToList() ;

            // When every requested filter already exists, the cache is not called at all.
            if ( !filterSettingsToAdd.Any() )
            {
                Logger.Verbose( "Abandoning operation to add '{0}' filter preferences as filter setting categories are already present in the cache '{1}'",
                    filters.Count(),
                    this.filterSettingsPresenceCategoryCache ) ;

                return ;
            }

            Logger.Verbose( "Adding '{0}' filter preferences by queuing operation to publish '{1}' filter setting presence categories via presence category " +
                "cache '{2}': '{3}'.",
                filters.Count(),
                filterSettingsToAdd.Count,
                this.filterSettingsPresenceCategoryCache,
                string.Join( ", ", filterSettingsToAdd ) ) ;

            // FilterAdded is not raised here; it follows only if the cache reports the addition
            // through CachedChanged.
            await this.filterSettingsPresenceCategoryCache.AddOrUpdatePresenceCategorySettingsAsync( filterSettingsToAdd ) ;
        }

        /// <summary>
        /// Ids are matched case-insensitively and unknown Ids are ignored. If two requested Ids
        /// match the same setting, for example "a" and "A", that setting appears twice in the list
        /// sent to the cache.
        /// </summary>
        public async Task RemoveFiltersAsync( IEnumerable<string> filterIds )
        {
            AssertionHelper.NotNull( filterIds, nameof( filterIds ) ) ;

            this.AssertCacheInitialized( "remove filters" ) ;

            // Materialized once because the Ids are enumerated for filtering and again for
            // logging.
            List<string> filterIdsList = filterIds.ToList() ;
            List<IFilterSetting> existingFilterSettings = this.filterSettingsPresenceCategoryCache.Values.ToList() ;

            List<IFilterSetting> filterSettingsToRemove =
                filterIdsList
                    .Where( filterId => existingFilterSettings.Any( f => f.FilterId.Equals( filterId, StringComparison.OrdinalIgnoreCase ) ) )
                    .Select( filterId => existingFilterSettings.FirstOrDefault( f => f.FilterId.Equals( filterId, StringComparison.OrdinalIgnoreCase ) ) )
                    .ToList() ;

            // With no matching settings the cache is not called and no event follows.
            if ( !filterSettingsToRemove.Any() )
            {
                Logger.Verbose( "Adandoning removing '{0}' filter preferences as there are no relevant filter categories to delete from the '{1}' categories " +
                    "in the presence category value cache.",
                    filterIdsList.Count,
                    existingFilterSettings.Count ) ;

                return ;
            }

            Logger.Verbose( "Removing '{0}' filter preferences by queuing operation to delete '{1}' filter setting presence categories via presence category " +
                "cache '{2}': '{3}'.",
                filterIdsList.Count(),
                filterSettingsToRemove.Count(),
                this.filterSettingsPresenceCategoryCache,
                string.Join( ", ", filterSettingsToRemove ) ) ;

            await this.filterSettingsPresenceCategoryCache.RemovePresenceCategorySettingsAsync( filterSettingsToRemove ) ;
        }

        /// <summary>
        /// All or nothing: if any filter Id is missing from the cache, the method throws before
        /// anything is sent, so a partial update never happens.
        /// </summary>
        public async Task UpdateFiltersAsync( IEnumerable<IFilterPreference> filters )
        {
            AssertionHelper.NotNull( filters, nameof( filters ) );

            this.AssertCacheInitialized( "update filters" ) ;

            List<IFilterPreference> filtersList = filters.ToList() ;

            List<IFilterSetting> existingFilterSettings = this.filterSettingsPresenceCategoryCache.Values.ToList() ;
            // Case-insensitive matching, as in RemoveFiltersAsync.
            IFilterPreference nonExistentFilter = filtersList.FirstOrDefault( f => 
                !existingFilterSettings.Any( fs => fs.FilterId.Equals( f.Id, StringComparison.OrdinalIgnoreCase ) ) ) ;
            if ( nonExistentFilter != null )
            {
                throw new InvalidOperationException( "Cannot update filter '" + nonExistentFilter.Id + "' as the filter does not exist." ) ;
            }

            List<IFilterSetting> filterSettingsToUpdate =
                filters.Select( filter =>
                {
                    // First succeeds because the check above found a match for every filter Id.
                    IFilterSetting matchingFilterSetting = existingFilterSettings.First( c => c.FilterId.Equals( filter.Id,
                        StringComparison.OrdinalIgnoreCase ) ) ;
                    // Reusing the existing instance ID makes the converted setting replace the
                    // cached one rather than add a second one.
                    return this.filterPreferenceConverter.ConvertToFilterSetting( filter, matchingFilterSetting.InstanceId ) ;
                } )
                    .ToList() ;

            Logger.Verbose( "Updating '{0}' filters by queuing operation to publish '{1}' filter setting presence categories via presence category cache " +
                "'{2}': '{3}'.",
                filtersList.Count,
                filterSettingsToUpdate.Count,
                this.filterSettingsPresenceCategoryCache,
                string.Join( ", ", filterSettingsToUpdate ) ) ;

            // As with add, FilterUpdated is raised only when the cache reports the change.
            await this.filterSettingsPresenceCategoryCache.AddOrUpdatePresenceCategorySettingsAsync( filterSettingsToUpdate ) ;
        }

        [SuppressMessage( "Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly",
            Justification = "Composed object that does not implement the finalizable resource disposal pattern" )]
        public void Dispose()
        {
            // Unsubscribing before disposing the cache keeps OnCacheChanged from running on a
            // provider that is being torn down.
            this.filterSettingsPresenceCategoryCache.CachedChanged -= this.OnCacheChanged ;
            this.filterSettingsPresenceCategoryCache.Dispose() ;
        }

        /// <summary>
        /// Converts each changed setting back to a preference and raises the matching event. All
        /// removals come first, then additions, then updates, so a subscriber sees a removed filter
        /// leave before any new ones arrive in the same change.
        /// </summary>
        private void OnCacheChanged( object sender, PresenceCategorySettingCacheContentsChangedEventArgs<IFilterSetting>
            presenceCategorySettingCacheContentsChangedEventArgs )
        {
            IEnumerable<IFilterSetting> addedSettings = presenceCategorySettingCacheContentsChangedEventArgs.Added ;
            IEnumerable<IFilterSetting> updatedSettings = presenceCategorySettingCacheContentsChangedEventArgs.Updated ;
            IEnumerable<IFilterSetting> removedSettings = presenceCategorySettingCacheContentsChangedEventArgs.Removed ;

            Logger.Verbose( "Handling change of filter settings presence category contents by raising corresponding filter preference events for '{0}' " +
                "added, '{1}' updated and '{2}' removed settings.",
                addedSettings.Count(),
                updatedSettings.Count(),
                removedSettings.Count() ) ;

            foreach ( IFilterSetting removedSetting in presenceCategorySettingCacheContentsChangedEventArgs.Removed )
            {
                IFilterPreference removedFilter = this.filterPreferenceConverter.ConvertToFilterPreference( removedSetting ) ;

                Logger.Verbose( "Handling removal of cached filter setting presence category value '{0}' for filter '{1}' by raising filter removed event " +
                    "with filter preference '{2}'.",
                    removedSetting,
                    removedSetting.FilterId,
                    removedFilter ) ;

                // SafeRaise takes the event field by reference to read its current handlers.
                EventUtilities.SafeRaise( this, ref this.FilterRemoved, new FilterRemovedEventArgs( removedFilter ) ) ;
            }

            foreach ( IFilterSetting addedSetting in presenceCategorySettingCacheContentsChangedEventArgs.Added )
            {
                IFilterPreference addedFilter = this.filterPreferenceConverter.ConvertToFilterPreference( addedSetting ) ;

                Logger.Verbose( "Handling addition of cached filter setting presence category value '{0}' for filter '{1}' by raising filter added event with " +
                    "filter preference '{2}'.",
                    addedSetting,
                    addedSetting.FilterId,
                    addedFilter ) ;

                EventUtilities.SafeRaise( this, ref this.FilterAdded, new FilterAddedEventArgs( addedFilter ) ) ;
            }

            foreach ( IFilterSetting updatedSetting in presenceCategorySettingCacheContentsChangedEventArgs.Updated )
            {
                IFilterPreference updatedFilter = this.filterPreferenceConverter.ConvertToFilterPreference( updatedSetting ) ;

                Logger.Verbose( "Handling update of cached filter setting presence category value '{0}' for filter '{1}' by raising filter updated event with " +
                    "filter preference '{2}'.",
                    updatedSetting,
                    updatedSetting.FilterId,
                    updatedFilter ) ;

                EventUtilities.SafeRaise( this, ref this.FilterUpdated, new FilterUpdatedEventArgs( updatedFilter ) ) ;
            }
        }

        /// <summary>
        /// Shared guard for the write operations. IsCompleted is also true for a faulted or
        /// cancelled task, so this checks only that initialization has finished, not that it
        /// succeeded.
        /// </summary>
        private void AssertCacheInitialized( string operationName )
        {
            AssertionHelper.NotNull( operationName, nameof( operationName ) ) ;

            if ( !this.filterSettingsPresenceCategoryCache.InitializationTask.IsCompleted )
            {
                throw new InvalidOperationException( "Cannot " + operationName + " as the presence category cache has not been initialized." ) ;
            }
        }
    }
}
