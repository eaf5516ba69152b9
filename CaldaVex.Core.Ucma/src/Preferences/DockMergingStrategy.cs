/*
 * Builds the dock structure the UI sees by combining the stored dock layout with the group, filter
 * and contact preferences that are currently enabled, and writes it back without losing the parts
 * of the dock that belong to disabled preference kinds. On load, the stored dock structure is
 * fetched once and that single task is shared by up to three per-kind merges. Each merge runs
 * alongside its own preference load and yields that kind's leaf nodes. On save, any disabled kind
 * has its leaves taken from the stored dock rather than from the caller's structure.
 */
namespace CaldaVex.Core.Ucma.Preferences
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model.Filters;
    using CaldaVex.Core.Collaboration.Model.Preferences;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Preferences.Contacts;
    using CaldaVex.Core.Ucma.Preferences.Filters;
    using CaldaVex.Core.Ucma.Preferences.Groups;

    /// <summary>
    /// The SupportedPreferences flags read in the constructor decide both which kinds are merged on
    /// load and which kinds are copied from the stored dock on save.
    /// </summary>
    internal sealed class DockMergingStrategy : IDockMergingStrategy
    {
        /// <summary>
        /// Parent folder id given to every leaf created for a preference that has no node in the
        /// stored dock yet.
        /// </summary>
        private const string RootFolderId = "0";
        /// <summary>
        /// Already-completed empty results stand in for kinds that are not enabled, so the
        /// Task.WhenAll call and the Result reads below always get a real task.
        /// </summary>
        private static readonly Task<IEnumerable<IDockStructureGroup>> EmptyGroupStructureTask = Task.FromResult(Enumerable.Empty<IDockStructureGroup>());
        private static readonly Task<IEnumerable<IDockStructureFilter>> EmptyFilterStructureTask = Task.FromResult(Enumerable.Empty<IDockStructureFilter>());
        private static readonly Task<IEnumerable<IDockStructureContact>> EmptyContactStructureTask = Task.FromResult(Enumerable.Empty<IDockStructureContact>());
        
        private readonly IDockStructureLoadSaveStrategy dockStructureLoadSaveStrategy;
        private readonly IGroupPreferencesLoadSaveStrategy groupPreferencesLoadSaveStrategy;
        private readonly IFilterPreferencesLoadSaveStrategy filterPreferencesLoadSaveStrategy;
        private readonly IContactPreferencesLoadSaveStrategy contactPreferencesLoadSaveStrategy;
        private readonly SupportedPreferences supportedPreferences;
        
        public DockMergingStrategy(
            SupportedPreferences supportedPreferences,
            IDockStructureLoadSaveStrategy dockStructureLoadSaveStrategy,
            IGroupPreferencesLoadSaveStrategy groupPreferencesLoadSaveStrategy,
            IFilterPreferencesLoadSaveStrategy filterPreferencesLoadSaveStrategy,
            IContactPreferencesLoadSaveStrategy contactPreferencesLoadSaveStrategy)
        {
            AssertionHelper.NotNull(dockStructureLoadSaveStrategy, nameof(dockStructureLoadSaveStrategy));
            AssertionHelper.NotNull(groupPreferencesLoadSaveStrategy, nameof(groupPreferencesLoadSaveStrategy));
            AssertionHelper.NotNull(filterPreferencesLoadSaveStrategy, nameof(filterPreferencesLoadSaveStrategy));
            AssertionHelper.NotNull(contactPreferencesLoadSaveStrategy, nameof(contactPreferencesLoadSaveStrategy));
            
            this.supportedPreferences = supportedPreferences;
            this.groupPreferencesLoadSaveStrategy = groupPreferencesLoadSaveStrategy;
            this.filterPreferencesLoadSaveStrategy = filterPreferencesLoadSaveStrategy;
            this.contactPreferencesLoadSaveStrategy = contactPreferencesLoadSaveStrategy;
            this.dockStructureLoadSaveStrategy = dockStructureLoadSaveStrategy;
        }

        /// <summary>
        /// Folders come unchanged from the stored dock. Each enabled kind's leaves are the stored
        /// leaves whose id matches a loaded preference, followed by new root-level leaves for the
        /// rest. A disabled kind comes back empty rather than keeping its stored leaves. If a load
        /// fails, the awaited Task.WhenAll rethrows the failure.
        /// </summary>
        public async Task<IDockStructure> LoadMergedDockAsync(bool forceLatest)
        {
            // Started once and not awaited here, so the dock load runs in parallel with every
            // preference load that is started below.
            Task<IDockStructure> loadDockStructureTask = this.dockStructureLoadSaveStrategy.LoadDockStructureAsync(forceLatest);

            // Stay null for disabled kinds until they are replaced with the cached empty tasks
            // further down.
            Task<IEnumerable<IDockStructureGroup>> loadMergedGroupsTask = null;
            Task<IEnumerable<IDockStructureFilter>> loadMergedFiltersTask = null;
            Task<IEnumerable<IDockStructureContact>> loadMergedContactsTask = null;

            if (this.supportedPreferences.HasFlag(SupportedPreferences.Groups))
            {
                Logger.Verbose("Loading group dock entities for merge by loading group preferences.");
                loadMergedGroupsTask =
                    LoadAndMergeLeavesAsync(
                        loadDockStructureTask,
                        forceLatest,
                        this.groupPreferencesLoadSaveStrategy.LoadGroupsAsync,
                        gp => gp.Id,
                        ds => ds.Groups,
                        (id, parentFolderId) => new DockStructureGroup(id, parentFolderId),
                        "group");
            }
            
            if (this.supportedPreferences.HasFlag(SupportedPreferences.Filters))
            {
                Logger.Verbose("Loading filter dock entities for merge by loading filter preferences.");
                loadMergedFiltersTask =
                    LoadAndMergeLeavesAsync(
                        loadDockStructureTask,
                        forceLatest,
                        this.filterPreferencesLoadSaveStrategy.LoadFiltersAsync,
                        fp => fp.Id,
                        ds => ds.Filters,
                        (id, parentFolderId) => new DockStructureFilter(id, parentFolderId),
                        "filter");
            }

            if (this.supportedPreferences.HasFlag(SupportedPreferences.Contacts))
            {
                Logger.Verbose("Loading contact dock entities for merge by loading contact preferences.");
                loadMergedContactsTask =
                    LoadAndMergeLeavesAsync(
                        loadDockStructureTask,
                        forceLatest,
                        this.contactPreferencesLoadSaveStrategy.LoadContactsAsync,
                        fp => fp.Id,
                        ds => ds.Contacts,
                        (id, parentFolderId) => new DockStructureContact(id, parentFolderId),
                        "contact");
            }

            // Only the kinds that were not started above get the shared empty task here.
            loadMergedGroupsTask = loadMergedGroupsTask ?? EmptyGroupStructureTask;
            loadMergedFiltersTask = loadMergedFiltersTask ?? EmptyFilterStructureTask;
            loadMergedContactsTask = loadMergedContactsTask ?? EmptyContactStructureTask;
            
            // Reading Result below does not block, because all four tasks have completed by this
            // point.
            await Task.WhenAll(
                loadDockStructureTask,
                loadMergedGroupsTask,
                loadMergedFiltersTask,
                loadMergedContactsTask);

            return new DockStructure(
                loadDockStructureTask.Result.Folders,
                loadMergedGroupsTask.Result,
                loadMergedFiltersTask.Result,
                loadMergedContactsTask.Result);
        }

        /// <summary>
        /// Saves the caller's structure as it is only when groups, filters and contacts are all
        /// enabled. Otherwise the leaves of each disabled kind are replaced by the ones already
        /// stored, so a client that cannot edit that kind cannot wipe it. Folders always come from
        /// the caller.
        /// </summary>
        public async Task MergeAndSaveDockAsync(IDockStructure structure)
        {
            AssertionHelper.NotNull(structure, nameof(structure));

            IEnumerable<IDockStructureFilter> filters = structure.Filters;
            IEnumerable<IDockStructureGroup> groups = structure.Groups;
            IEnumerable<IDockStructureContact> contacts = structure.Contacts;
            
            // True when at least one of the three kinds is disabled, which is the only case in
            // which the stored dock has to be read first.
            if (!this.supportedPreferences.HasFlag(SupportedPreferences.Contacts) ||
                !this.supportedPreferences.HasFlag(SupportedPreferences.Groups) ||
                !this.supportedPreferences.HasFlag(SupportedPreferences.Filters))
            {
                Logger.Verbose(
                    "Beginning merge of dock structure for save by loading existing dock structure as the supported preferences '{0}' require merging.",
                    this.supportedPreferences);
                
                try
                {
                    // Passes false for forceLatest, so this load does not force the latest copy of
                    // the stored dock.
                    var existingDockStructure = await this.dockStructureLoadSaveStrategy.LoadDockStructureAsync(false);
                
                    if (!this.supportedPreferences.HasFlag(SupportedPreferences.Groups))
                    {
                        Logger.Verbose(
                            "Merging '{0}' existing groups to the saving dock structure as group preferences are disabled.",
                            existingDockStructure.Groups.Count());
                        groups = existingDockStructure.Groups;
                    }
                
                    if (!this.supportedPreferences.HasFlag(SupportedPreferences.Filters))
                    {
                        Logger.Verbose(
                            "Merging '{0}' existing filters to the saving dock structure as filter preferences are disabled.",
                            existingDockStructure.Filters.Count());
                        filters = existingDockStructure.Filters;
                    }
                
                    if (!this.supportedPreferences.HasFlag(SupportedPreferences.Contacts))
                    {
                        Logger.Verbose(
                            "Merging '{0}' existing contacts to the saving dock structure as contact preferences are disabled.",
                            existingDockStructure.Contacts.Count());
                        contacts = existingDockStructure.Contacts;
                    }
                                    
                    // The caller's folders and the leaves of enabled kinds are kept, and the
                    // disabled kinds use the stored leaves chosen above.
                    structure = new DockStructure(structure.Folders, groups, filters, contacts);
                }
                catch (PreferencesLoadException e)
                {
                    // A load failure is reported as a save failure, keeping the original exception
                    // as the inner exception and passing its FailureReason on.
                    throw new PreferencesSaveException(
                        "Could not merge and save dock because the existing dock structure could not be loaded. See the inner exception for details.",
                        e,
                        e.FailureReason);
                }
            }
            else
            {
                Logger.Verbose(
                    "Skipping loading of existing dock structure for merging dock structure for save as the supported preferences '{0}' do not require merging.",
                    this.supportedPreferences);
            }

            Logger.Verbose(
                "Saving merged dock structure with '{0}' folders, '{1}' groups, '{2}' filters and '{3}' contacts.",
                structure.Folders.Count(),
                structure.Groups.Count(),
                structure.Filters.Count(),
                structure.Contacts.Count());
            
            // The result of the merge, or the caller's structure untouched when no merge was
            // needed, is what gets written.
            await this.dockStructureLoadSaveStrategy.SaveDockStructureAsync(structure);
        }

        /// <summary>
        /// Keeps the stored placement of every preference that is already in the dock and puts the
        /// rest under the root folder. Leaves whose id has no loaded preference are dropped. For
        /// example, preferences a, b and c merged with stored leaves b in folder F, x, and a in
        /// folder G give b in F, then a in G, then c in the root folder, and x is dropped.
        /// </summary>
        private static async Task<IEnumerable<TDockStructureLeaf>> LoadAndMergeLeavesAsync<TDockStructureLeaf, TPreference>(
            Task<IDockStructure> loadDockStructureTask,
            bool forceLatest,
            Func<bool, Task<IEnumerable<TPreference>>> loadFuncAsync,
            Func<TPreference, string> preferenceIdSelector,
            Func<IDockStructure, IEnumerable<TDockStructureLeaf>> existingLeavesSelector,
            Func<string, string, TDockStructureLeaf> dockStructureLeafFactory,
            string description)
            where TDockStructureLeaf : IDockStructureLeaf
        {
            AssertionHelper.NotNull(loadDockStructureTask, nameof(loadDockStructureTask));
            AssertionHelper.NotNull(loadFuncAsync, nameof(loadFuncAsync));
            AssertionHelper.NotNull(preferenceIdSelector, nameof(preferenceIdSelector));
            AssertionHelper.NotNull(existingLeavesSelector, nameof(existingLeavesSelector));
            AssertionHelper.NotNull(dockStructureLeafFactory, nameof(dockStructureLeafFactory));
            AssertionHelper.NotNull(description, nameof(description));

            // Started before the await so the preference load overlaps the shared dock load.
            Task<IEnumerable<TPreference>> loadPreferencesTask = loadFuncAsync(forceLatest);

            await Task.WhenAll(loadDockStructureTask, loadPreferencesTask);

            IEnumerable<TPreference> loadedPreferences = loadPreferencesTask.Result;
            IDockStructure loadedDockStructure = loadDockStructureTask.Result;

            IEnumerable<TDockStructureLeaf> existingStructureLeaves = existingLeavesSelector(loadedDockStructure);

            List<TDockStructureLeaf> mergedLeaves = new List<TDockStructureLeaf>();
            // Begins as every loaded preference id. Each match with a stored leaf removes one
            // entry, so whatever remains has no node in the dock yet.
            List<string> orphanPreferenceIds = loadedPreferences.Select(preferenceIdSelector).ToList();
            int preferenceCount = orphanPreferenceIds.Count();
            
            Logger.Verbose(
                "Merging '{0}' {1} preferences into dock with '{2}' existing leaf nodes.",
                preferenceCount,
                description,
                existingStructureLeaves.Count());

            // The Where filter is evaluated lazily while the loop removes ids, so each preference
            // id claims at most one stored leaf. With two stored leaves sharing an id that occurs
            // once, only the first is kept. With an id that occurs twice, the second copy stays in
            // the list and becomes an extra root leaf.
            foreach (TDockStructureLeaf dockStructureLeaf in existingStructureLeaves.Where(dockStructureLeaf => orphanPreferenceIds.Contains(dockStructureLeaf.Id)))
            {
                orphanPreferenceIds.Remove(dockStructureLeaf.Id);
                mergedLeaves.Add(dockStructureLeaf);
            }
            
            Logger.Verbose(
                "Finishing merge of '{0}' {1} preferences into dock with '{2}' existing leaf nodes by adding '{3}' orphan preference nodes to root folder.",
                preferenceCount,
                description,
                existingStructureLeaves.Count(),
                orphanPreferenceIds.Count);

            // Orphan leaves follow the matched leaves in the order their preferences were loaded,
            // each created with RootFolderId as its parent.
            mergedLeaves.AddRange(orphanPreferenceIds.Select(loadedPreferenceId => dockStructureLeafFactory(loadedPreferenceId, RootFolderId)));

            return mergedLeaves;
        }
    }
}
