/*
 * Tracks which group chat invitations the user has read by keeping a last-read invitation ID per
 * group chat pool in a presence category cache. Loading browses every invitation on the chat
 * server and flags those whose ID exceeds the local pool's last-read ID. Marking as read publishes
 * a new or updated setting to the cache only when it moves that ID forward. Cache changes are
 * routed through OnCacheChanged, which raises InvitationMarkedAsRead when the setting chosen for
 * the local pool changes. That setting is the one whose Pool matches the local pool URI, or else
 * one with an empty Pool.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Invitations;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Preferences.Invitations
{
    internal sealed class PresenceCategoryInvitationPreferencesProvider : BaseInvitationPreferencesProvider
    {
        /// <summary>
        /// Raised only from OnCacheChanged, never directly by MarkInvitationsAsReadAsync.
        /// </summary>
        public override event EventHandler<InvitationMarkedAsReadEventArgs> InvitationMarkedAsRead;

        private readonly IPresenceCategorySettingCache<string, IGroupInvitationSetting> invitationSettingsPresenceCategoryCache;
        private readonly IInvitationSettingFactory settingFactory;
        private readonly IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator;

        public PresenceCategoryInvitationPreferencesProvider(IPresenceCategorySettingCache<string, IGroupInvitationSetting> invitationSettingsPresenceCategoryCache, IInvitationSettingFactory settingFactory, IGroupChatEndpointResolver<IWrappedGroupChatEndpoint> groupChatEndpointResolver, IPreferencesPresenceCategoryInstanceIdGenerator instanceIdGenerator)
            : base(groupChatEndpointResolver)
        {
            AssertionHelper.NotNull(invitationSettingsPresenceCategoryCache, "invitationSettingsPresenceCategoryCache");
            AssertionHelper.NotNull(settingFactory, "settingFactory");
            AssertionHelper.NotNull(instanceIdGenerator, "instanceIdGenerator");

            this.invitationSettingsPresenceCategoryCache = invitationSettingsPresenceCategoryCache;
            this.settingFactory = settingFactory;
            this.instanceIdGenerator = instanceIdGenerator;
            // The handler stays attached for the instance's whole lifetime and is detached in
            // DoDispose before the cache is disposed.
            this.invitationSettingsPresenceCategoryCache.CachedChanged += OnCacheChanged;
        }

        /// <summary>
        /// Unlike MarkInvitationsAsReadAsync, which throws if the cache is not initialized, this
        /// method waits for the cache's initialization to finish before reading its values.
        /// </summary>
        public override async Task<System.Collections.Generic.IEnumerable<CaldaVex.Core.Collaboration.Model.Preferences.IInvitationPreference>> LoadInvitationsAsync(bool forceLatest)
        {
            DisposalFlag.AssertNotDisposed("Cannot load invitations as this instance has been disposed");
            AssertGroupChatEndpointEstablished("load invitations");

            if (!invitationSettingsPresenceCategoryCache.InitializationTask.IsCompleted)
            {
                Logger.Verbose("Awaiting initialization of invitation settings presence category cache '{0}' before loading invitations.", invitationSettingsPresenceCategoryCache);
                await invitationSettingsPresenceCategoryCache.InitializationTask;
            }

            // The cache values are copied into a list, which the pool lookup and the logged count
            // below both use.
            var invitationSettings = invitationSettingsPresenceCategoryCache.Values.ToList();
            var localPoolUri = GroupChatEndpointResolver.PoolUri;
            var invitationSettingForLocalPool = GetInvitationSettingForPool(invitationSettings, localPoolUri);

            Logger.Verbose("Loading invitations by browsing all invitations from the server - the local presence category cache contains '{0}' invitations with preferred invitation setting for local group chat pool URI '{1}' selected as '{2}'.", invitationSettings.Count, localPoolUri, invitationSettingForLocalPool?.ToString() ?? "<none>");
            try
            {
                // Retrieve all invitations from the server (not dependent on setting in presence category).
                var chatRoomInvitationsResult = await GroupChatEndpointResolver.Dependency.GroupChatServices.BrowseChatRoomByInvitationsAsync(0);

                // Now compare the found invitations with the local setting. All found invitations with IDs greater than the local setting's last read ID are unread. Find only all such invitations.
                var lastReadId = invitationSettingForLocalPool?.LastId ?? -1;

                // With no setting for the pool, the last-read ID is -1, so every invitation with
                // an ID of 0 or more counts as unread. With a last-read ID of 5, invitation 7 is
                // unread while invitations 5 and 3 are read.
                Logger.Verbose("Handling retrieval of '{0}' invitations from the server by building invitations list comparing with last read ID '{1}' from selected group invitation setting '{2}'.", chatRoomInvitationsResult.Invitations.Count(), lastReadId, invitationSettingForLocalPool?.ToString() ?? "<none>");
                // ToList runs the projection inside the try block, so failures while enumerating
                // the invitations are also translated by the catch clauses below.
                return chatRoomInvitationsResult.Invitations.Select(invitation => GetInvitation(invitation, lastReadId)).ToList();
            }
            catch (WrappedChatServerConnectionException ex)
            {
                // Server connection failures, real-time signaling failures and invalid-state
                // errors all map to ConnectionFailure, while a failed command on the server maps
                // to RequestFailure. Each keeps the original exception as its inner exception, and
                // any other exception type propagates unchanged.
                throw new PreferencesLoadException("Could not load preferences as the connection to the chat server failed. See the inner exception for details.", ex, PreferencesOperationFailureReason.ConnectionFailure);
            }
            catch (WrappedCommandFailedException ex)
            {
                throw new PreferencesLoadException("Could not load preferences as an error occurred on the remote server. See the inner exception for details.", ex, PreferencesOperationFailureReason.RequestFailure);
            }
            catch (Wrappers.Signaling.WrappedRealTimeException ex)
            {
                throw new PreferencesLoadException("Could not load preferences as the connection to the chat server failed. See the inner exception for details.", ex, PreferencesOperationFailureReason.ConnectionFailure);
            }
            catch (InvalidOperationException ex)
            {
                throw new PreferencesLoadException("Could not load preferences as the connection is not in a valid state. See the inner exception for details.", ex, PreferencesOperationFailureReason.ConnectionFailure);
            }
        }

        public override async Task MarkInvitationsAsReadAsync(IInvitationId invitationId)
        {
            // Checks run in this order: null argument, disposal, group chat endpoint, then cache
            // initialization. An uninitialized cache throws InvalidOperationException rather than
            // being awaited.
            AssertionHelper.NotNull(invitationId, "invitationId");
            DisposalFlag.AssertNotDisposed("Cannot mark invitations as read as this instance has been disposed");
            AssertGroupChatEndpointEstablished("mark invitations as read");
            AssertCacheInitialized("mark invitations as read");

            // Only GroupInvitationId values carry the numeric ID needed below; any other
            // IInvitationId is rejected with ArgumentException.
            var groupInvitationId = invitationId as GroupInvitationId;
            if (groupInvitationId == null)
                throw new ArgumentException($"Cannot create an invitation setting for an unknown invitation ID '{invitationId}'.", "invitationId");

            var invitationSettings = invitationSettingsPresenceCategoryCache.Values.ToList();
            var localPoolUri = GroupChatEndpointResolver.PoolUri;
            var invitationSettingForLocalPool = GetInvitationSettingForPool(invitationSettings, localPoolUri);

            // Marking never moves the last-read ID backwards. With a stored LastId of 10, a
            // request for 8 or 10 returns without publishing, while a request for 12 publishes a
            // new setting.
            if (invitationSettingForLocalPool != null && invitationSettingForLocalPool.LastId >= groupInvitationId.Id)
            {
                Logger.Verbose("Ignoring request to mark invitations as read with last read ID '{0}' as the existing setting for local group chat pool '{1}' represents a later invitation '{2}'.", groupInvitationId.Id, localPoolUri, invitationSettingForLocalPool);
                return;
            }

            // Without a setting for the pool, a new one is created with an instance ID from the
            // generator. Otherwise the new setting is derived from the chosen one, which may be a
            // legacy setting with an empty Pool. Both paths pass the local pool's absolute URI.
            var setting = invitationSettingForLocalPool == null
                ? this.settingFactory.CreateInvitationSetting(0, groupInvitationId.Id, localPoolUri.AbsoluteUri, this.instanceIdGenerator)
                : this.settingFactory.CreateInvitationSetting(invitationSettingForLocalPool, groupInvitationId.Id, localPoolUri.AbsoluteUri);

            Logger.Verbose("Marking invitations with last read ID '{0}' as read by queuing presence publication task for setting '{1}' as the current presence category setting for local group chat pool '{2}' in the cache is '{3}'.", groupInvitationId.Id, setting, localPoolUri, invitationSettingForLocalPool?.ToString() ?? "<none>");
            // The method completes when the cache's add-or-update task completes. No event is
            // raised here, since InvitationMarkedAsRead comes only from OnCacheChanged.
            await this.invitationSettingsPresenceCategoryCache.AddOrUpdatePresenceCategorySettingsAsync(EnumerableUtilities.ToEnumerable(setting));
        }

        protected override void DoDispose()
        {
            // The handler is detached before the cache is disposed; this provider disposes the
            // cache it was given, so it owns the cache's lifetime.
            base.DoDispose();
            invitationSettingsPresenceCategoryCache.CachedChanged -= OnCacheChanged;
            invitationSettingsPresenceCategoryCache.Dispose();
        }

        /// <summary>
        /// Returns null when no setting matches the pool URI and none has an empty Pool; if several
        /// match, the first in enumeration order wins.
        /// </summary>
        private static IGroupInvitationSetting GetInvitationSettingForPool(System.Collections.Generic.IEnumerable<IGroupInvitationSetting> groupInvitationSettings, Uri poolUri)
        {
            AssertionHelper.NotNull(groupInvitationSettings, "groupInvitationSettings");
            AssertionHelper.NotNull(poolUri, "poolUri");

            // There will only be one setting per group chat pool for each user and it may be empty as older versions only used to save the setting information.
            // First look for a value matching the current pool's URI, otherwise fall back to a value with no pool information.
            // Note that if any invalid values are stored we could potentially use one for another pool but this would self-heal over time.
            var invitationSettingForPool = groupInvitationSettings.FirstOrDefault(groupInvitationSetting => groupInvitationSetting.Pool.Equals(poolUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase));

            // If a value exists corresponding to the current pool's URI return it immediately,
            if (invitationSettingForPool != null)
                return invitationSettingForPool;

            // Otherwise search for a setting with no pool info as this may have been stored by an older client.
            return groupInvitationSettings.FirstOrDefault(groupInvitationSetting => groupInvitationSetting.Pool.Length == 0);
        }

        private static CaldaVex.Core.Collaboration.Model.Preferences.IInvitationPreference GetInvitation(IWrappedChatRoomInvitation chatRoomInvitation, int lastReadId)
        {
            AssertionHelper.NotNull(chatRoomInvitation, "chatRoomInvitation");
            // The comparison is strict, so an invitation whose ID equals lastReadId is passed
            // false and treated as read.
            return GetInvitation(chatRoomInvitation, chatRoomInvitation.InvitationId > lastReadId);
        }

        private void OnCacheChanged(object sender, PresenceCategorySettingCacheContentsChangedEventArgs<IGroupInvitationSetting> presenceCategorySettingCacheContentsChangedEventArgs)
        {
            var added = presenceCategorySettingCacheContentsChangedEventArgs.Added;
            var updated = presenceCategorySettingCacheContentsChangedEventArgs.Updated;
            var removed = presenceCategorySettingCacheContentsChangedEventArgs.Removed;
            var localPoolUri = GroupChatEndpointResolver.PoolUri;

            // Removals alone never raise an event; only added or updated settings can change the
            // last-read ID reported for the local pool.
            if (!added.Any() && !updated.Any())
            {
                Logger.Verbose("Ignoring update of contents of invitation settings presence category cache as there were no added or updated settings - '{0}' were removed.", removed.Count());
                return;
            }

            Logger.Verbose("Handling update of '{0}' added and '{1}' updated invitation settings by inspecting for setting corresponding to the local group chat pool '{2}'.", added.Count(), updated.Count(), localPoolUri);
            // Applies the same pool-selection rule used when loading and marking, but to the
            // changed settings only, so a changed pool-specific setting wins over a changed legacy
            // one.
            var invitationSetting = GetInvitationSettingForPool(presenceCategorySettingCacheContentsChangedEventArgs.Added.Concat(presenceCategorySettingCacheContentsChangedEventArgs.Updated), localPoolUri);
            if (invitationSetting == null)
            {
                Logger.Verbose("Ignoring update of contents of invitation settings presence category cache with '{0}' added and '{1}' updated invitation settings as no changed settings correspond to the local group chat pool '{2}'.", added.Count(), updated.Count(), localPoolUri);
                return;
            }

            // We have found an added or updated invitation setting for the local group chat pool - however if this is related to a setting with no pool information we need to check whether a valid setting exists in the cache at all.
            if (invitationSetting.Pool.Length == 0)
            {
                // For example, if only a legacy setting with an empty Pool changed but the cache
                // also holds a setting for the local pool URI, this lookup returns the
                // pool-specific one and the event is skipped. Loading and marking would use that
                // pool-specific value, not the legacy one.
                var invitationSettingForPool = GetInvitationSettingForPool(invitationSettingsPresenceCategoryCache.Values.ToList(), localPoolUri);
                if (invitationSettingForPool != null && invitationSettingForPool.Pool.Length > 0)
                {
                    Logger.Verbose("Ignoring update of contents of invitation settings presence category cache with '{0}' added and '{1}' updated invitation settings as a value with no pool info '{2}' was updated but a value corresponding to the local group chat pool '{3}' exists in the cache '{4}'.", added.Count(), updated.Count(), invitationSetting, localPoolUri, invitationSettingForPool);
                    return;
                }
            }

            // Raise the invitation marked as read event containing the last read group invitation ID from the presence category setting.
            var groupInvitationId = new GroupInvitationId(invitationSetting.LastId);
            // The reported ID is the selected setting's LastId wrapped in a GroupInvitationId,
            // raised to InvitationMarkedAsRead subscribers through EventUtilities.SafeRaise.
            Logger.Verbose("Handling update of cached presence category value '{0}' for local pool by raising invitation marked as read event with last read ID '{1}'.", invitationSetting, groupInvitationId);
            EventUtilities.SafeRaise(this, ref InvitationMarkedAsRead, () => new InvitationMarkedAsReadEventArgs(groupInvitationId));
        }

        /// <summary>
        /// Guards operations that need the cached settings at once: it throws
        /// InvalidOperationException naming the operation instead of waiting on the initialization
        /// task.
        /// </summary>
        private void AssertCacheInitialized(string operationName)
        {
            AssertionHelper.NotNull(operationName, "operationName");
            if (!invitationSettingsPresenceCategoryCache.InitializationTask.IsCompleted)
                throw new InvalidOperationException("Cannot " + operationName + " as the presence category cache has not been initialized.");
        }
    }
}
