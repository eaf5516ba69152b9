using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Filters;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Preferences.Database;
using CaldaVex.Core.Ucma.Preferences.Database.Labels;
using CaldaVex.Core.Ucma.Preferences.Database.Items;

namespace CaldaVex.Core.Ucma.Preferences.Filters
{
    /// <summary>
    /// Implementation of the <see cref="IFilterPreferencesProvider"/> interface that processes filter preferences as per the update logic used by Skype for Business' filter preferences saving implementation.
    /// </summary>
    internal sealed class PreferencesLabelFilterPreferencesProvider : IFilterPreferencesProvider
    {
        private readonly IRepositoryStrategy<IItemisedPreferencesLabel<IFilterPreferenceItem>> generatedFilterLabelRepositoryStrategy;
        private readonly IRepositoryStrategy<IItemisedPreferencesLabel<IFilterPreferenceItem>> userFilterLabelRepositoryStrategy;
        private readonly IFilterPreferenceConverter filterPreferenceConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencesLabelFilterPreferencesProvider"/> class.
        /// </summary>
        /// <param name="generatedFilterLabelRepositoryStrategy">The generated filter label repository strategy.</param>
        /// <param name="userFilterLabelRepositoryStrategy">The user-defined filter label repository strategy.</param>
        /// <param name="filterPreferenceConverter">The converter responsible for converting filter preference items to actual filter preference objects and vice-versa, while updating existing filter preference items.</param>
        /// <exception cref="ArgumentNullException">Thrown if one or more of the required construction parameters are <c>null</c>.</exception>
        public PreferencesLabelFilterPreferencesProvider(IRepositoryStrategy<IItemisedPreferencesLabel<IFilterPreferenceItem>> generatedFilterLabelRepositoryStrategy, IRepositoryStrategy<IItemisedPreferencesLabel<IFilterPreferenceItem>> userFilterLabelRepositoryStrategy, IFilterPreferenceConverter filterPreferenceConverter)
        {
            AssertionHelper.NotNull(generatedFilterLabelRepositoryStrategy, nameof(generatedFilterLabelRepositoryStrategy));
            AssertionHelper.NotNull(userFilterLabelRepositoryStrategy, nameof(userFilterLabelRepositoryStrategy));
            AssertionHelper.NotNull(filterPreferenceConverter, nameof(filterPreferenceConverter));

            this.generatedFilterLabelRepositoryStrategy = generatedFilterLabelRepositoryStrategy;
            this.userFilterLabelRepositoryStrategy = userFilterLabelRepositoryStrategy;
            this.filterPreferenceConverter = filterPreferenceConverter;
        }

        /// <inheritdoc />
        public event EventHandler<FilterAddedEventArgs> FilterAdded
        {
            // Ignore pure interface events, as the shim/base class handles events based on comparisons of old versus new filter settings.
            add { }
            // Subscriptions are thrown away, so handlers attached here are never called.
            remove { }
        }

        /// <inheritdoc />
        public event EventHandler<FilterRemovedEventArgs> FilterRemoved
        {
            // Ignore pure interface events, as the shim/base class handles events based on comparisons of old versus new filter settings.
            add { }
            remove { }
        }

        /// <inheritdoc />
        public event EventHandler<FilterUpdatedEventArgs> FilterUpdated
        {
            // Ignore pure interface events, as the shim/base class handles events based on comparisons of old versus new filter settings.
            add { }
            remove { }
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }

        /// <inheritdoc />
        public async Task<IEnumerable<IFilterPreference>> LoadFiltersAsync(bool forceLatest)
        {
            // Request generated and user filter items.
            var getGeneratedFilterPreferencesLabelTask = this.generatedFilterLabelRepositoryStrategy.GetAsync(forceLatest);
            // Both reads start before either is awaited, so the two stores load in parallel.
            var getUserFilterPreferencesLabelTask = this.userFilterLabelRepositoryStrategy.GetAsync(forceLatest);

            // Wait for both to be loaded.
            await Task.WhenAll(new[] { getGeneratedFilterPreferencesLabelTask, getUserFilterPreferencesLabelTask });

            // Concatenate the loaded collection of filters into a single collection regardless of the generation method (generated versus user.)
            List<IFilterPreferenceItem> generatedFilters = getGeneratedFilterPreferencesLabelTask.Result.Items;
            // Generated items come first in the result, followed by user items.
            List<IFilterPreferenceItem> userFilters = getUserFilterPreferencesLabelTask.Result.Items;

            Logger.Verbose("Loading filter preferences from loaded generated filters label of size '{0}' items and loaded user filters label of size '{1}' items.", generatedFilters.Count, userFilters.Count);
            // Items with a null or empty Uri are skipped, so they stay in storage but are never
            // returned to callers.
            return generatedFilters.Concat(userFilters)
                .Where(filter => !string.IsNullOrEmpty(filter.Uri))
                .Select(filter => this.filterPreferenceConverter.ConvertToFilterPreference(filter))
                .ToList();
        }

        /// <inheritdoc />
        public async Task AddFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            AssertionHelper.NotNull(filters, nameof(filters));

            Task<IItemisedPreferencesLabel<IFilterPreferenceItem>> getGeneratedFilterPreferencesLabelTask;
            Task<IItemisedPreferencesLabel<IFilterPreferenceItem>> getUserFilterPreferencesLabelTask;

            try
            {
                // Skype for Business specifies explicitly which label a given filter should go into, but for this implementation we're going to select a label by parsing the filter metadata and determining if the filter was user-defined or generated.
                getGeneratedFilterPreferencesLabelTask = this.generatedFilterLabelRepositoryStrategy.GetAsync(false);
                // Both labels are read without forcing the latest copy, so a cached label can be
                // changed and then saved.
                getUserFilterPreferencesLabelTask = this.userFilterLabelRepositoryStrategy.GetAsync(false);

                await Task.WhenAll(new[] { getGeneratedFilterPreferencesLabelTask, getUserFilterPreferencesLabelTask });
            }
            catch (PreferencesLoadException e)
            {
                // A load failure is rethrown as a save failure with the same failure reason, since
                // nothing has been written yet.
                throw new PreferencesSaveException("Could not add filters because either filter or user preferences could not be loaded. See the inner exception for details.", e, e.FailureReason);
            }

            var generatedFilterLabel = getGeneratedFilterPreferencesLabelTask.Result;
            var userFilterLabel = getUserFilterPreferencesLabelTask.Result;

            Logger.Verbose("Adding '{0}' filter preferences by updating loaded generated filters label of size '{1}' items and loaded user filters label of size '{2}' items.", filters.Count(), generatedFilterLabel.Items.Count, userFilterLabel.Items.Count);

            // Process and place the added filter into the appropriate filter preference item label based upon detected category (in this case, user-defined or generated)
            List<string> addedFilters = new List<string>();
            List<string> ingoredFilters = new List<string>();

            foreach (IFilterPreference filter in filters)
            {
                // Only add each filter once.
                if (generatedFilterLabel.Items.Any(fpi => string.Equals(fpi.Uri, filter.Id, StringComparison.OrdinalIgnoreCase)) || userFilterLabel.Items.Any(fpi => string.Equals(fpi.Uri, filter.Id, StringComparison.OrdinalIgnoreCase)))
                {
                    ingoredFilters.Add(filter.Id);
                    continue;
                }

                IFilterPreferenceItem filterItem = this.filterPreferenceConverter.ConvertToFilterPreferenceItem(filter);

                // Part of the metadata is an indicator as to whether the given filter is user-defined or not, which is used as part of the logic for determining where the filter item goes--user-defined filters (and filters without the indicator) are placed in the user label whereas non-user-defined filters are placed in the generated label.
                FilterUserDefinedMetadata userDefinedDefinition = filter.FilterSettings.Metadata.OfType<FilterUserDefinedMetadata>().FirstOrDefault();

                // A filter with no user-defined metadata goes to the user label; only an explicit
                // false sends it to the generated label.
                if (userDefinedDefinition == null || userDefinedDefinition.IsUserDefined)
                {
                    userFilterLabel.Items.Add(filterItem);
                }
                else
                {
                    generatedFilterLabel.Items.Add(filterItem);
                }

                addedFilters.Add(filter.Id);
            }

            // Both labels are saved even when every filter was ignored.
            Logger.Verbose("Saving filter preferences for addition of '{0}' filters by saving generated filters label of length '{1}' and user filters label of length '{2}' with '{3}' added filters and '{4}' ignored filters back to preferences repository. Added groups: '{5}', merged groups: '{6}'.", filters.Count(), generatedFilterLabel.Items.Count, userFilterLabel.Items.Count, addedFilters.Count, ingoredFilters.Count, string.Join(", ", addedFilters), string.Join(", ", ingoredFilters));

            // Labels are mutated in place, so call SetAsync on them and push them back to storage.
            await Task.WhenAll(this.generatedFilterLabelRepositoryStrategy.SetAsync(generatedFilterLabel), this.userFilterLabelRepositoryStrategy.SetAsync(userFilterLabel));
        }

        /// <inheritdoc />
        public async Task RemoveFiltersAsync(IEnumerable<string> filterIds)
        {
            AssertionHelper.NotNull(filterIds, nameof(filterIds));

            Task<IItemisedPreferencesLabel<IFilterPreferenceItem>> getGeneratedFilterPreferencesLabelTask;
            Task<IItemisedPreferencesLabel<IFilterPreferenceItem>> getUserFilterPreferencesLabelTask;

            try
            {

                // Request generated and user filter items.
                getGeneratedFilterPreferencesLabelTask = this.generatedFilterLabelRepositoryStrategy.GetAsync(false);
                getUserFilterPreferencesLabelTask = this.userFilterLabelRepositoryStrategy.GetAsync(false);

                // Wait for both to be loaded.
                await Task.WhenAll(new[] { getGeneratedFilterPreferencesLabelTask, getUserFilterPreferencesLabelTask });
            }
            catch (PreferencesLoadException e)
            {
                throw new PreferencesSaveException("Could not remove filters because either filter or user preferences could not be loaded. See the inner exception for details.", e, e.FailureReason);
            }

            var generatedFilterLabel = getGeneratedFilterPreferencesLabelTask.Result;
            var userFilterLabel = getUserFilterPreferencesLabelTask.Result;

            Logger.Verbose("Removing '{0}' filter preferences by updating loaded generated filters label of size '{1}' items and loaded user filters label of size '{2}' items.", filterIds.Count(), generatedFilterLabel.Items.Count, userFilterLabel.Items.Count);

            // Remove the filter preferences that match any of the given filter IDs to remove. This removal is case-insensitive, and the filter IDs are checked against both generated and user filter preference items as we're unsure which preference set they exist in due to Skype for Business being able to mutate them among both sets.
            int removed = 0;
            // Every ID is checked against both labels, so one ID can remove items from each and
            // the removed count can be greater than the number of IDs.
            foreach (string filterId in filterIds)
            {
                removed += generatedFilterLabel.Items.RemoveAll(fpi => string.Equals(fpi.Uri, filterId, StringComparison.OrdinalIgnoreCase));
                removed += userFilterLabel.Items.RemoveAll(fpi => string.Equals(fpi.Uri, filterId, StringComparison.OrdinalIgnoreCase));
            }

            // If nothing was removed, do not bother saving the filter preferences labels back to preferences storage.
            if (removed > 0)
            {
                Logger.Verbose("Saving filter preferences after removal of '{0}' filters of a given set of '{1}' filters by saving generated filters preferencs label of size '{2}' and user filters preferences label of size '{3}' back to preferences repository.", removed, filterIds.Count(), generatedFilterLabel.Items.Count, userFilterLabel.Items.Count);

                // Labels are mutated in place, so call SetAsync on them and push them back to storage.
                await Task.WhenAll(this.generatedFilterLabelRepositoryStrategy.SetAsync(generatedFilterLabel), this.userFilterLabelRepositoryStrategy.SetAsync(userFilterLabel));
            }
            else
            {
                Logger.Verbose("Skipping saving filter preferences labels back to preferences repository for removal of '{0}' filter preferences as no items were removed from the labels.", filterIds.Count());
            }
        }

        /// <inheritdoc />
        public async Task UpdateFiltersAsync(IEnumerable<IFilterPreference> filters)
        {
            AssertionHelper.NotNull(filters, nameof(filters));

            Task<IItemisedPreferencesLabel<IFilterPreferenceItem>> getGeneratedFilterPreferencesLabelTask;
            Task<IItemisedPreferencesLabel<IFilterPreferenceItem>> getUserFilterPreferencesLabelTask;

            try
            {
                // Request generated and user filter items.
                getGeneratedFilterPreferencesLabelTask = this.generatedFilterLabelRepositoryStrategy.GetAsync(false);
                getUserFilterPreferencesLabelTask = this.userFilterLabelRepositoryStrategy.GetAsync(false);

                // Wait for both to be loaded.
                await Task.WhenAll(new[] { getGeneratedFilterPreferencesLabelTask, getUserFilterPreferencesLabelTask });
            }
            catch (PreferencesLoadException e)
            {
                throw new PreferencesSaveException("Could not update filters because either filter or user preferences could not be loaded. See the inner exception for details.", e, e.FailureReason);
            }

            var generatedFilterLabel = getGeneratedFilterPreferencesLabelTask.Result;
            var userFilterLabel = getUserFilterPreferencesLabelTask.Result;

            Logger.Verbose("Updating '{0}' filter preferences by updating loaded generated filters label of size '{1}' items and loaded user filters label of size '{2}' items.", filters.Count(), generatedFilterLabel.Items.Count, userFilterLabel.Items.Count);

            // Search the generated and user labels for user preference items to update, as they can exist in either.
            var filterItemsToCheckForUpdate = generatedFilterLabel.Items.Concat(userFilterLabel.Items);

            foreach (IFilterPreference filter in filters)
            {
                // When the same ID appears in both labels, only the generated item is updated.
                IFilterPreferenceItem filterItem = filterItemsToCheckForUpdate.FirstOrDefault(fpi => string.Equals(fpi.Uri, filter.Id, StringComparison.OrdinalIgnoreCase));

                if (filterItem == null)
                {
                    // An unknown ID throws after earlier filters have already been changed in
                    // memory, and nothing is saved, so none of the batch is stored.
                    throw new InvalidOperationException("Cannot update filter with ID '" + filter.Id + "' as the filter does not exist.");
                }

                // The item is changed in place and stays in its current label, so updating never
                // moves a filter between labels.
                this.filterPreferenceConverter.UpdateFilterPreferenceItem(filter, filterItem);
            }

            Logger.Verbose("Saving filter preferences after removal of '{0}' filters by saving generated filters preferencs label of size '{1}' and user filters preferences label of size '{2}' back to preferences repository.", filters.Count(), generatedFilterLabel.Items.Count, userFilterLabel.Items.Count);

            // Labels are mutated in place, so call SetAsync on them and push them back to storage.
            await Task.WhenAll(this.generatedFilterLabelRepositoryStrategy.SetAsync(generatedFilterLabel), this.userFilterLabelRepositoryStrategy.SetAsync(userFilterLabel));
        }
    }
}
