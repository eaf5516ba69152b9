using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Collaboration.Model.Preferences;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.GroupMessaging;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Preferences.Groups
{
    /// <summary>
    ///     Basic group preference provider which stores group preferences inside special category values distributed
    ///     throughout the organisation via a pair of presence category caches ('group setting' and 'group update').
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         As each group chat maintained by UCMA has its own distinct package address, there can be a large number
    ///         (hundreds or even thousands per user) of group preferences which all must be loaded at the same time; this
    ///         means that using individual LyncServices.UCS presence categories to record each group preference would cause
    ///         the maximum number of categories allowed per presence contact to quickly be exceeded. Hence, the approach
    ///         taken here is to store (potentially) multiple group preferences within each LyncServices.UCS presence
    ///         category.
    ///     </para>
    ///     <para>
    ///         Furthermore, to enable confident change detection such that group update events can be raised, group
    ///         preferences are stored in two distinct presence categories: a guaranteed 'stable' category containing
    ///         group setting values, and a (potentially) volatile category containing group update values. In this way,
    ///         the addition and removal of individual group preferences can be detected by tracking changes to cached
    ///         group setting presence category values; and changes to individual group preferences (via certain updates
    ///         to category values - new message ID) can be detected by tracking changes to cached group update
    ///         presence category values.
    ///     </para>
    /// </remarks>
    internal sealed class PresenceCategoryGroupProvider : IGroupPreferencesProvider, IDisposable
    {
        #region Private Members

        /// <summary>Backing cache to store group settings (relatively static group information).</summary>
        private readonly IPresenceCategorySettingCache<string, IGroupSetting> groupSettingPresenceCategoryCache;

        /// <summary>Backing cache to store group updates (information which changes frequently between sessions).</summary>
        private readonly IPresenceCategorySettingCache<string, IGroupUpdateSetting> groupUpdatePresenceCategoryCache;

        /// <summary>Service used for converting platform-specific group preferences.</summary>
        private readonly IGroupPreferenceConverter groupPreferenceConverter;

        /// <summary>Service used for generating presence category instance IDs.</summary>
        private readonly IPreferencesPresenceCategoryInstanceIdGenerator
            preferencesPresenceCategoryInstanceIdGenerator;

        /// <summary>Service used for ordering identification of message-related events.</summary>
        private readonly IOrderingIdProvider messageOrderingIdProvider;

        /// <summary>Service used for determining group pool affinity addresses.</summary>
        private readonly IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver;

        /// <summary>Cache used to track group pool affinity.</summary>
        private readonly IDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver;

        /// <summary>Resolver to the collection of current endpoints used for interacting with group chat pools.</summary>
        private readonly IEndpointResolver<IGroupChatEndpointCollection<IWrappedGroupChatEndpoint>>
            groupChatEndpointCollectionResolver;

        #endregion

        #region initialisation

        /// <summary>
        ///     Constructor.
        /// </summary>
        public PresenceCategoryGroupProvider(
            IPresenceCategorySettingCache<string, IGroupSetting> groupSettingPresenceCategoryCache,
            IPresenceCategorySettingCache<string, IGroupUpdateSetting> groupUpdatePresenceCategoryCache,
            IGroupPreferenceConverter groupPreferenceConverter,
            IPreferencesPresenceCategoryInstanceIdGenerator preferencesPresenceCategoryInstanceIdGenerator,
            IOrderingIdProvider messageOrderingIdProvider,
            IEndpointResolver<IGroupChatEndpointCollection <IWrappedGroupChatEndpoint >> groupChatEndpointCollectionResolver,
            IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver,
            IDependencyResolver<IGroupPoolAffinityCache> groupPoolAffinityCacheResolver)
        {
            AssertionHelper.NotNull(groupSettingPresenceCategoryCache, "groupSettingPresenceCategoryCache");
            AssertionHelper.NotNull(groupUpdatePresenceCategoryCache, "groupUpdatePresenceCategoryCache");
            AssertionHelper.NotNull(groupPreferenceConverter, "groupPreferenceConverter");
            AssertionHelper.NotNull(preferencesPresenceCategoryInstanceIdGenerator, "preferencesPresenceCategoryInstanceIdGenerator");
            AssertionHelper.NotNull(messageOrderingIdProvider, "messageOrderingIdProvider");
            AssertionHelper.NotNull(groupChatEndpointCollectionResolver, "groupChatEndpointCollectionResolver");
            AssertionHelper.NotNull(groupPoolAffinityAddressResolver, "groupPoolAffinityAddressResolver");
            AssertionHelper.NotNull(groupPoolAffinityCacheResolver, "groupPoolAffinityCacheResolver");

            this.groupSettingPresenceCategoryCache = groupSettingPresenceCategoryCache;
            this.groupUpdatePresenceCategoryCache = groupUpdatePresenceCategoryCache;
            this.groupPreferenceConverter = groupPreferenceConverter;
            this.preferencesPresenceCategoryInstanceIdGenerator = preferencesPresenceCategoryInstanceIdGenerator;
            this.messageOrderingIdProvider = messageOrderingIdProvider;
            this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
            this.groupPoolAffinityAddressResolver = groupPoolAffinityAddressResolver;
            this.groupPoolAffinityCacheResolver = groupPoolAffinityCacheResolver;

            // The subscriptions start in the constructor, so events may arrive before
            // initialization finishes. The handlers guard against that case with
            // AreAllDependenciesInitialized.
            this.groupSettingPresenceCategoryCache.CachedChanged += OnGroupSettingCacheChanged;
            this.groupUpdatePresenceCategoryCache.CachedChanged += OnGroupUpdateCacheChanged;
        }

        /// <summary>
        ///     Unsubscribes from and disposes the backing presence category caches.
        /// </summary>
        public void Dispose()
        {
            this.groupSettingPresenceCategoryCache.CachedChanged -= OnGroupSettingCacheChanged;
            this.groupUpdatePresenceCategoryCache.CachedChanged -= OnGroupUpdateCacheChanged;

            // The provider disposes both caches even though they were passed in from outside, so
            // no other owner should dispose or reuse them.
            this.groupSettingPresenceCategoryCache.Dispose();
            this.groupUpdatePresenceCategoryCache.Dispose();
        }
        #endregion

        #region IGroupPreferencesProvider Implementation

        /// <summary>
        ///     Fired when a group has been individually added to the preferences on the server.
        /// </summary>
        /// <remarks>
        ///     It is implied that <see cref="IGroupPreference"/> exposed within the <see cref="GroupAddedEventArgs" /> is distinct from
        ///     any instances exposed by other preferences providers. As such, the user may safely use hash-based <see cref="IGroupPreference"/>
        ///     collections to store details of received groups without the need to handle merging of duplicate group preferences.
        /// </remarks>
        public event EventHandler<GroupAddedEventArgs> GroupAdded;

        /// <summary>
        ///     Fired when a group has been individually removed from the preferences on the server.
        /// </summary>
        public event EventHandler<GroupRemovedEventArgs> GroupRemoved;

        /// <summary>
        ///     Fired when a group has been individually updated on the server (generally, as the result of a last-read message
        ///     ID changing).
        /// </summary>
        /// <remarks>
        ///     It is guaranteed that prior to firing any events relating to changes to groups, that the 'stock' list of groups
        ///     will previously have been fetched from the server (via a call to <see cref="LoadGroupsAsync" />).
        ///     As such, the user is not required to handle differing orders of operations when handling <see cref="GroupAdded" />,
        ///     <see cref="GroupRemoved" /> or <see cref="GroupMarkedAsRead" /> events.
        /// </remarks>
        public event EventHandler<GroupMarkedAsReadEventArgs> GroupMarkedAsRead;

        /// <summary>
        ///     Fetches the entire set of groups from the server.
        /// </summary>
        /// <param name="forceLatest">Identifies whether or not to ignore any cached values from a previous call to this method.</param>
        /// <returns>The set of all known group preferences from all groups currently added on the server for this user.</returns>
        public async Task<IEnumerable<IGroupPreference>> LoadGroupsAsync(bool forceLatest)
        {
            // Wait until the presence category caches and group chat endpoint collection resolver have been initialised.
            if (!AreAllDependenciesInitialized())
            {
                Logger.Verbose(
                    "Awaiting initialization of group settings presence category cache '{0}', group update " +
                    "presence category cache '{1}' and group chat endpoint collection resolver '{2}' before loading group preferences.",
                    this.groupSettingPresenceCategoryCache, 
                    this.groupUpdatePresenceCategoryCache,
                    this.groupChatEndpointCollectionResolver);

                // Waits for all four dependencies to finish, even those already complete, because
                // Task.WhenAll fails as soon as any one of them faults. A fault in any dependency
                // therefore surfaces here rather than being swallowed.
                await Task.WhenAll(
                    this.groupSettingPresenceCategoryCache.InitializationTask,
                    this.groupUpdatePresenceCategoryCache.InitializationTask,
                    this.groupChatEndpointCollectionResolver.EstablishmentPromise,
                    this.groupPoolAffinityCacheResolver.Promise);
            }

            // Lookup keyed by group URL, ignoring case, so an update entry matches its setting
            // even when the two URLs differ only in letter case. If several update entries share a
            // URL, only the first is used below.
            var groupUpdateSettingsGroupLookup = this.groupUpdatePresenceCategoryCache.Values.ToLookup(g => g.Url, g => g, StringComparer.OrdinalIgnoreCase);

            var allGroupSettings = this.groupSettingPresenceCategoryCache.Values.ToList();
            var localPoolUris = GetConnectedGroupChatPoolUris();

            Logger.Verbose(
                "Loading groups from '{0}' cached group setting presence category values and '{1}' cached group update presence " +
                "category values by filtering for group setting category values for local group chat pool URIs '{2}'.", 
                allGroupSettings.Count, groupUpdateSettingsGroupLookup.Count, string.Join("','", localPoolUris));

            // Only settings whose pool URI matches a pool the endpoints are connected to are
            // returned. Settings homed on other pools stay in the cache untouched and are simply
            // not reported.
            var filteredGroupSettings = allGroupSettings.Where(groupSetting =>
                IsGroupSettingForGroupOnGroupChatPools(groupSetting, localPoolUris)).ToList();

            var groupPreferencesToReturn = new List<IGroupPreference>();
            
            foreach (var groupSetting in filteredGroupSettings)
            {
                // Update local associations between group URL and pool URI to report the correct group preference.
                this.groupPoolAffinityCacheResolver.Dependency.SetPoolAddress(groupSetting.Url, groupSetting.PoolUri);
                
                groupPreferencesToReturn.Add(this.groupPreferenceConverter.Convert(
                    groupSetting, 
                    groupUpdateSettingsGroupLookup.Contains(groupSetting.Url) ? groupUpdateSettingsGroupLookup[groupSetting.Url].First() : null,
                    this.messageOrderingIdProvider));
            }

            return groupPreferencesToReturn;
        }

        /// <summary>
        ///     Adds a group to the remote server.
        /// </summary>
        /// <param name="groups">The set of groups to be added.</param>
        public async Task AddGroupsAsync(IEnumerable<SaveableGroupPreference> groups)
        {
            AssertionHelper.NotNull(groups, "groups");

            AssertDependenciesInitialized("add groups");

            var existingGroupSettings = this.groupSettingPresenceCategoryCache.Values.ToLookup(g => g.Url, g => g, StringComparer.OrdinalIgnoreCase);

            // Despite its name, this sequence holds the groups that are not yet in the setting
            // cache. It is lazy and case-insensitive, so a group whose Id differs from an existing
            // setting only in letter case is skipped.
            var preExistingGroups = 
                groups.Where(group => !existingGroupSettings.Contains(group.Id));

            // Resolving each group's pool makes one awaited lookup per group, one after another. A
            // failure for any single group aborts the whole add, and nothing is published.
            var groupSettingsToPublish = await ResolveGroupSettingsAsync(preExistingGroups);

            // Reached when every requested group already exists, or when the input is empty.
            if (!groupSettingsToPublish.Any())
            {
                Logger.Verbose("Abandoning operation to add '{0}' group preferences as group setting categories are already present in the cache '{1}'.",
                    groups.Count(), this.groupSettingPresenceCategoryCache);
                return;
            }

            Logger.Verbose(
                "Adding '{0}' group preferences by queuing operation to publish '{1}' group setting presence categories " + 
                "via presence category cache '{2}': '{3}'.",
                groups.Count(), groupSettingsToPublish.Count(), this.groupSettingPresenceCategoryCache, string.Join(", ", groupSettingsToPublish));

            // Only the setting category is published here; no update entry is written. Listeners
            // learn of the addition through OnGroupSettingCacheChanged once the cache reports the
            // change, not directly from this method.
            await this.groupSettingPresenceCategoryCache.AddOrUpdatePresenceCategorySettingsAsync(groupSettingsToPublish);
        }

        /// <summary>
        ///     Removes one or more groups from the remote server.
        /// </summary>
        /// <param name="groupIds">The set of group identifiers to be removed.</param>
        public async Task RemoveGroupsAsync(IEnumerable<string> groupIds)
        {
            AssertionHelper.NotNull(groupIds, "groupIds");

            AssertDependenciesInitialized("remove groups");

            var existingGroupSettings = this.groupSettingPresenceCategoryCache.Values.ToLookup(g => g.Url, g => g, StringComparer.OrdinalIgnoreCase);
            var existingGroupUpdates = this.groupUpdatePresenceCategoryCache.Values.ToLookup(g => g.Url, g => g, StringComparer.OrdinalIgnoreCase);

            var localGroupChatPoolUris = GetConnectedGroupChatPoolUris();

            // Ids that are not in the cache, or whose group belongs to a pool not connected to
            // this session, are dropped silently rather than raising an error. Mark-as-read
            // behaves differently and throws in these cases.
            var filteredGroupIds = groupIds.Where(groupId =>
                existingGroupSettings.Contains(groupId) && 
                IsGroupSettingForGroupOnGroupChatPools(existingGroupSettings[groupId].First(), localGroupChatPoolUris)).ToList();

            var groupSettingsToRemove = filteredGroupIds.Select(groupId => existingGroupSettings[groupId].First()).ToList();
            // A group may have a setting but no update entry, for example if it was never marked
            // as read. Only the update entries that actually exist are deleted.
            var groupUpdatesToRemove = filteredGroupIds.Where(groupId => existingGroupUpdates.Contains(groupId)).Select(groupId => existingGroupUpdates[groupId].First()).ToList();
            
            Logger.Verbose(
                "Removing '{0}' group preferences by {1} operation to delete '{2}' group setting presence categories via presence category cache '{3}' " +
                "and {4} operation to delete '{5}' group update presence categories via presence category cache '{6}': Group Settings='{7}' Group Updates='{8}'.",
                groupIds.Count(), 
                groupSettingsToRemove.Any() ? "building and queuing" : "skipping", groupSettingsToRemove.Count, this.groupSettingPresenceCategoryCache,
                groupUpdatesToRemove.Any() ? "building and queuing" : "skipping", groupUpdatesToRemove.Count, this.groupUpdatePresenceCategoryCache,
                string.Join(", ", groupSettingsToRemove),
                string.Join(", ", groupUpdatesToRemove));

            // Both tasks default to completed tasks, so the WhenAll below works even when either
            // removal is skipped. The two removals run at the same time, and WhenAll reports a
            // failure from either one.
            var removeGroupSettingsTask = Task.CompletedTask;
            var removeGroupUpdatesTask = Task.CompletedTask;

            if (groupSettingsToRemove.Any())
            {
                removeGroupSettingsTask = this.groupSettingPresenceCategoryCache.RemovePresenceCategorySettingsAsync(groupSettingsToRemove);
            }
            
            if (groupUpdatesToRemove.Any())
            {
                removeGroupUpdatesTask = this.groupUpdatePresenceCategoryCache.RemovePresenceCategorySettingsAsync(groupUpdatesToRemove);
            }

            await Task.WhenAll(EnumerableUtilities.CreateEnumerable(new[]{ removeGroupSettingsTask, removeGroupUpdatesTask}));
        }

        /// <summary>
        ///     Marks a group as read on the server, ie. the user has read messages up to the given cursor position.
        /// </summary>
        /// <param name="updates">The set of groups to be marked as read alongside with their latest read message message positions.</param>
        public async Task MarkAsReadAsync(IEnumerable<IMarkAsReadUpdate> updates)
        {
            AssertionHelper.NotNull(updates, "updates");
            
            AssertDependenciesInitialized("mark groups as read");

            // The updates are materialized once so they are enumerated only a single time: first
            // by the validation loop and then by the publish query.
            var filteredGroupUpdates = updates.ToList();

            var existingGroupUpdatesByGroupId =
                this.groupUpdatePresenceCategoryCache.Values.ToLookup(g => g.Url, StringComparer.OrdinalIgnoreCase);
            var existingGroupSettingsByGroupId =
                this.groupSettingPresenceCategoryCache.Values.ToLookup(g => g.Url, StringComparer.OrdinalIgnoreCase);
            var localGroupChatPoolUris = GetConnectedGroupChatPoolUris();

            // Since we require the pool URI to generate new group update entries, ensure that all requests are for added groups
            // homed on the local group chat pools first.
            foreach (var update in filteredGroupUpdates)
            {
                if (!existingGroupSettingsByGroupId.Contains(update.Id))
                {
                    // Groups that have not been added cannot be marked as read.
                    throw new InvalidOperationException("Cannot process mark as read request as group with ID '" + update.Id + "' not added.");
                }

                var groupSetting = existingGroupSettingsByGroupId[update.Id].First();

                if (!IsGroupSettingForGroupOnGroupChatPools(groupSetting, localGroupChatPoolUris))
                {
                    throw new InvalidOperationException("Cannot process mark as read request as group with ID '" + update.Id + "' from pool '" + groupSetting.PoolUri + 
                        "' is not homed on the local group chat pools '" + string.Join("','", localGroupChatPoolUris) + "'.");
                }
            }

            // Convert update detail into settings first, we only want to upload values for the group preferences we know we can publish,
            // and only for ones that have actually changed).
            var groupUpdatesToPublish = filteredGroupUpdates
                .Where(update => update.LastReadId is PersistentGroupMessageId) // We really only want to accept PersistentGroupMessageIds for LstRdId values
                .Select(update => 
                    UpdateSettingWithLastReadId(existingGroupUpdatesByGroupId.Contains(update.Id) ? existingGroupUpdatesByGroupId[update.Id].First() : null, update.LastReadId)
                    ?? this.groupPreferenceConverter.Convert(existingGroupSettingsByGroupId[update.Id].First(), update.LastReadId))
                .Where(updateSetting => !existingGroupUpdatesByGroupId.Contains(updateSetting.Url) || 
                                         existingGroupUpdatesByGroupId[updateSetting.Url].First().MessageId != updateSetting.MessageId)
                .ToList();

            if (!groupUpdatesToPublish.Any())
            {
                Logger.Verbose("Skipping marking '{0}' groups as read as there are no updates to make.", filteredGroupUpdates.Count);
                return;
            }
            
            Logger.Verbose(
                "Marking '{0}' groups as read by queuing operation to publish '{1}' group update presence categories " + 
                "via presence category cache '{2}': '{3}'.", 
                filteredGroupUpdates.Count, groupUpdatesToPublish.Count, this.groupUpdatePresenceCategoryCache, string.Join(", ", groupUpdatesToPublish));

            await this.groupUpdatePresenceCategoryCache.AddOrUpdatePresenceCategorySettingsAsync(groupUpdatesToPublish);
        }

        /// <summary>
        ///     Identifies whether or not the given group setting corresponds with a group homed on one of the given group chat pools.
        /// </summary>
        /// <param name="groupSetting">The group setting to be checked.</param>
        /// <param name="groupChatPoolUris">The set of group chat pools on which to check the group setting's home pool.</param>
        /// <returns>True if the given group setting is configured to belong on one of the given group chat pool URIs; false otherwise.</returns>
        private static bool IsGroupSettingForGroupOnGroupChatPools(IGroupSetting groupSetting, IEnumerable<Uri> groupChatPoolUris)
        {
            AssertionHelper.NotNull(groupSetting, "groupSetting");
            AssertionHelper.NotNull(groupChatPoolUris, "groupChatPoolUris");

            // Comparison is on AbsoluteUri, ignoring case, against the stored PoolUri string. The
            // stored string must therefore be in absolute-URI form, including any trailing slash
            // that normalization adds, or it will never match.
            return groupChatPoolUris.Any(uri => uri.AbsoluteUri.Equals(groupSetting.PoolUri, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        ///     Returns the set of group chat pool URIs which the offered group chat endpoints are currently connected to.
        /// </summary>
        /// <returns>
        ///     A fresh snapshot of the set of group chat pool URIs which the offered group chat endpoints are currently connected to.
        /// </returns>
        private IEnumerable<Uri> GetConnectedGroupChatPoolUris()
        {
            // The resolved list is materialized, so callers get a fixed snapshot and later changes
            // to the endpoints do not alter it.
            return this.groupChatEndpointCollectionResolver.Dependency.GetEndpoints().Select(e => e.LookupServerAddress).ToList();
        }

        /// <summary>
        ///     For each of the group preferences given, attempts to resolve its group chat pool address (via
        ///     <see cref="IGroupPoolAffinityAddressResolver" />) and looks up the display name of the group chat endpoint
        ///     managing that address (via the group chat endpoint collection); then uses the resolved additional
        ///     information to create group settings which contain full group setting information.
        /// </summary>
        /// <remarks>
        ///     Throws an exception if the address can't be resolved or the group chat endpoint can't be found.
        /// </remarks>
        /// <param name="groupPreferences">
        ///     The group preferences for which full group setting information (pool address and display name)
        ///     should be resolved for.
        /// </param>
        /// <returns>A set of group settings containing full group setting information.</returns>
        private async Task<IEnumerable<IGroupSetting>> ResolveGroupSettingsAsync(
            IEnumerable<SaveableGroupPreference> groupPreferences)
        {
            try
            {
                var groupSettingsToPublish = new List<IGroupSetting>();

                foreach (var groupPreference in groupPreferences)
                {
                    // The resolved address is parsed with new Uri, so a value that is not an
                    // absolute URI throws UriFormatException. That exception is not caught by
                    // either handler below.
                    var groupPoolFqdn = await this.groupPoolAffinityAddressResolver.GetPoolAddressAsync(groupPreference.Id);
                    
                    var endpoint = this.groupChatEndpointCollectionResolver.Dependency.GetEndpoint(new Uri(groupPoolFqdn));
                    if (endpoint == null)
                    {
                        throw new PreferencesSaveException(
                            "Could not add groups as group with ID '" + groupPreference.Id + "' does not belong to a connected pool.",
                            null, PreferencesOperationFailureReason.ConnectionFailure);
                    }

                    // Determine friendly name of pool via the endpoint's server configuration.
                    var groupPoolDisplayName = endpoint.GroupChatServices.ServerConfiguration.DisplayName;

                    // Translate the preference into a group setting using the resolved pool address and display name.
                    groupSettingsToPublish.Add(this.groupPreferenceConverter.Convert(
                        groupPreference, this.preferencesPresenceCategoryInstanceIdGenerator,
                        new Uri(groupPoolFqdn), groupPoolDisplayName));
                }

                return groupSettingsToPublish;
            }
            catch (InvalidOperationException ex)
            {
                throw new InvalidOperationException(
                    "Could not add groups as group pool addresses could not be resolved; see the inner exception for details.", 
                    ex);
            }
            catch (ResolveGroupPoolAddressException ex)
            {
                throw new PreferencesSaveException(
                    "Could not add groups as group pool addresses could not be resolved; see the inner exception for details.", 
                    ex,
                    PreferencesOperationFailureReason.ConnectionFailure);
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        ///     Raises marked-as-read events for all <see cref="IGroupUpdateSetting" /> presence category values which
        ///     are added to or updated in the group update backing cache.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="presenceCategorySettingCacheContentsChangedEventArgs">
        ///     The change notification fields for the group update cache.
        /// </param>
        private void OnGroupUpdateCacheChanged(object sender, PresenceCategorySettingCacheContentsChangedEventArgs<IGroupUpdateSetting> presenceCategorySettingCacheContentsChangedEventArgs)
        {
            // Removed entries are only logged and counted. Deleting an update entry raises no
            // event, because group removal is reported from the setting cache instead.
            var added = presenceCategorySettingCacheContentsChangedEventArgs.Added;
            var updated = presenceCategorySettingCacheContentsChangedEventArgs.Updated;
            var removed = presenceCategorySettingCacheContentsChangedEventArgs.Removed;

            // Change events that arrive before the dependencies are ready are dropped, not queued.
            // Callers are expected to get that state from LoadGroupsAsync, which waits for
            // initialization.
            if (!AreAllDependenciesInitialized())
            {
                Logger.Verbose(
                    "Ignoring change of group update presence category contents for '{0}' added, '{1}' removed settings and '{2}' updated settings as the " +
                    "provider dependencies have not been initialized.", added.Count(), removed.Count(), updated.Count());

                return;
            }

            Logger.Verbose(
                "Handling change of group update presence category cache contents by raising corresponding group preference events for '{0}' added and '{1}' updated settings and ignoring '{2}' removed settings.",
                added.Count(), updated.Count(), removed.Count());

            var filteredGroupChatPoolUris = GetConnectedGroupChatPoolUris();

            // Raise events for all newly reported or altered group updates (the only ones for which we handle this update type).
            foreach (var groupUpdate in added.Concat(updated))
            {
                var groupId = groupUpdate.Url;

                // Lookup the corresponding group setting, or log if we cannot find it.
                var groupSetting = this.groupSettingPresenceCategoryCache.Values.FirstOrDefault(gu => gu.Url.Equals(groupId, StringComparison.OrdinalIgnoreCase));
                
                // An update can arrive before its setting does. When that happens it is ignored
                // rather than raised on its own.
                if (groupSetting == null)
                {
                    Logger.Verbose(
                        "Ignoring addition/update of cached group update presence category value for group '{0}' as no corresponding cached group setting presence category value exists.",
                        groupId);
                    
                    continue;
                }

                // Ignore group updates that don't correspond with the current list of available group chat pools.
                if (!IsGroupSettingForGroupOnGroupChatPools(groupSetting, filteredGroupChatPoolUris))
                {
                    Logger.Verbose(
                        "Ignoring addition/update of cached group update presence category value for group '{0}' as the corresponding group setting '{1}' is not for a group homed on the local group chat pools '{2}'.",
                        groupId, groupSetting, string.Join("','", filteredGroupChatPoolUris));
                    continue;
                }

                var groupPreference = this.groupPreferenceConverter.Convert(groupSetting, groupUpdate, this.messageOrderingIdProvider);

                Logger.Verbose(
                    "Handling update of cached group update presence category value '{0}' for group '{1}' by raising marked as read event with group preference '{2}'.",
                    groupUpdate, groupId, groupPreference);
                
                // SafeRaise is passed the event field by reference so it can read the current
                // subscriber list at the moment of raising.
                EventUtilities.SafeRaise(this, ref this.GroupMarkedAsRead, new GroupMarkedAsReadEventArgs(groupPreference));
            }
        }

        /// <summary>
        ///     Ensures that all <see cref="IGroupSetting" /> presence category values which are added or removed from
        ///     the cache are communicated as group added or removed as appropriate.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="presenceCategorySettingCacheContentsChangedEventArgs">
        ///     The change notification fields for the group setting cache.
        /// </param>
        private void OnGroupSettingCacheChanged(object sender, PresenceCategorySettingCacheContentsChangedEventArgs<IGroupSetting> presenceCategorySettingCacheContentsChangedEventArgs)
        {
            var added = presenceCategorySettingCacheContentsChangedEventArgs.Added;
            var updated = presenceCategorySettingCacheContentsChangedEventArgs.Updated;
            var removed = presenceCategorySettingCacheContentsChangedEventArgs.Removed;

            if (!AreAllDependenciesInitialized())
            {
                Logger.Verbose(
                    "Ignoring change of group settings presence category contents for '{0}' added, '{1}' removed settings and '{2}' updated settings as the " +
                    "provider dependencies have not been initialized.", added.Count(), removed.Count(), updated.Count());

                return;
            }

            Logger.Verbose(
                "Handling change of group settings presence category cache contents by raising corresponding group preference events for '{0}' added and '{1}' removed settings and ignoring '{2}' updated settings.",
                added.Count(), removed.Count(), updated.Count());

            var filteredGroupChatPoolUris = GetConnectedGroupChatPoolUris();

            // Raise events for all removed group settings.
            foreach (var groupSetting in removed)
            {
                // Ignore group settings that don't correspond with the current list of available group chat pools.
                if (!IsGroupSettingForGroupOnGroupChatPools( groupSetting, filteredGroupChatPoolUris))
                {
                    Logger.Verbose(
                        "Ignoring removal of cached group setting presence category value '{0}' as the group is not homed on the local group chat pool '{1}'.",
                        groupSetting, string.Join("','", filteredGroupChatPoolUris));
                    continue;
                }

                var groupId = groupSetting.Url;
                // The matching update entry may be null. When it is, the group preference is built
                // without a last-read position.
                var groupUpdate = this.groupUpdatePresenceCategoryCache.Values.FirstOrDefault(gu => gu.Url.Equals(groupId, StringComparison.OrdinalIgnoreCase));

                var groupPreference = this.groupPreferenceConverter.Convert(groupSetting, groupUpdate, this.messageOrderingIdProvider);
                
                Logger.Verbose(
                    "Handling removal of cached group setting presence category value '{0}' for group '{1}' by raising group removed event with group preference '{2}' generated from corresponding cached group update presence category value '{3}'.",
                    groupSetting, groupId, groupPreference, groupUpdate?.ToString() ?? "<none>");

                EventUtilities.SafeRaise(this, ref this.GroupRemoved, new GroupRemovedEventArgs(groupPreference));
            }

            // Raise events for all newly reported group settings.
            foreach (var groupSetting in added)
            {
                // Ignore group settings that don't correspond with the current list of available group chat pools.
                if (!IsGroupSettingForGroupOnGroupChatPools(groupSetting, filteredGroupChatPoolUris))
                {
                    Logger.Verbose(
                        "Ignoring addition of cached group setting presence category value '{0}' as the group is not homed on the local group chat pool '{1}'.",
                        groupSetting, string.Join("','", filteredGroupChatPoolUris));
                    continue;
                }

                var groupId = groupSetting.Url;
                var groupUpdate = this.groupUpdatePresenceCategoryCache.Values.FirstOrDefault(gu => gu.Url.Equals(groupId, StringComparison.OrdinalIgnoreCase));

                var groupPreference = this.groupPreferenceConverter.Convert(groupSetting, groupUpdate, this.messageOrderingIdProvider);

                Logger.Verbose(
                    "Handling addition of cached group setting presence category value '{0}' for group '{1}' by raising group added event with group preference '{2}' generated from corresponding cached group update presence category value '{3}'.",
                    groupSetting, groupId, groupPreference, groupUpdate?.ToString() ?? "<none>");

                EventUtilities.SafeRaise(this, ref this.GroupAdded, new GroupAddedEventArgs(groupPreference));
            }
        }

        #endregion

        #region Utility Methods

        /// <summary>
        ///     Asserts that all dependencies are initialized sufficiently to interact with the presence category caches
        /// and group chat endpoint collection.
        /// </summary>
        /// <param name="operationName">The name of the failed operation to use in a resulting exception message.</param>
        private void AssertDependenciesInitialized(string operationName)
        {
            AssertionHelper.NotNull(operationName, "operationName");
            // Unlike AreAllDependenciesInitialized, this check ignores the pool affinity cache
            // promise, so add, remove and mark-as-read can go ahead before that cache is ready.
            if (!this.groupSettingPresenceCategoryCache.InitializationTask.IsCompleted ||
                !this.groupUpdatePresenceCategoryCache.InitializationTask.IsCompleted)
            {
                throw new InvalidOperationException(
                    "Cannot " + operationName + " as the presence category caches have not been initialized.");
            }
            if (!this.groupChatEndpointCollectionResolver.EndpointIsEstablished)
            {
                throw new InvalidOperationException(
                    "Cannot " + operationName + " as the group chat endpoint collection is not established.");
            }
        }

        /// <summary>
        ///     Identifies whether all dependencies are initialized sufficiently to interact with the presence category caches
        /// and group chat endpoint collection resolver.
        /// </summary>
        /// <returns>True if the conditions are met to interact with the presence category caches and group chat endpoint collection; false otherwise.</returns>
        private bool AreAllDependenciesInitialized()
        {
            // Uses the non-short-circuiting '&', so every property is read on every call. The
            // result is true only once both cache initialization tasks have completed, the
            // endpoint collection is established and the pool affinity cache promise has
            // completed.
            return
                this.groupSettingPresenceCategoryCache.InitializationTask.IsCompleted &
                this.groupUpdatePresenceCategoryCache.InitializationTask.IsCompleted &
                this.groupChatEndpointCollectionResolver.EndpointIsEstablished &
                this.groupPoolAffinityCacheResolver.Promise.IsCompleted;
        }

        /// <summary>
        ///     Attempts to modify a given <see cref="IGroupUpdateSetting" /> to take on a new last-read message ID.
        /// </summary>
        /// <param name="groupUpdateSetting">The initial <see cref="IGroupUpdateSetting" /> to be modified.</param>
        /// <param name="newLastReadId">The new value for the last-read message ID.</param>
        /// <returns>
        ///     A new <see cref="IGroupUpdateSetting" /> with the last-read message ID modified - or a null
        ///     reference if the initial <see cref="IGroupUpdateSetting" />  was null.
        /// </returns>
        private IGroupUpdateSetting UpdateSettingWithLastReadId(IGroupUpdateSetting groupUpdateSetting, IMessageId newLastReadId)
        {
            // A null groupUpdateSetting is allowed here and yields a null result, while a null
            // newLastReadId is not allowed.
            AssertionHelper.NotNull(newLastReadId, "newLastReadId");

            return groupUpdateSetting != null ? this.groupPreferenceConverter.Convert(groupUpdateSetting, newLastReadId) : null;
        }
        #endregion
    }
}
