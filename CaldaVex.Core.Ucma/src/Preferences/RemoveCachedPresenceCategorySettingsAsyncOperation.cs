/*
 * Removes a set of presence category settings from a cache, completing once the cache reports
 * every remaining one removed and failing if the removal request throws. DoProcess first
 * subscribes to added-or-updated and removed events. It then lets the removal strategy prune a
 * private concurrent copy of the pending settings, keyed by instance ID, and asks the cache to
 * remove whatever is left. The removed-event handler deletes each reported ID from that copy and
 * completes the operation when the copy is empty. OnComplete detaches both handlers, and the
 * timeout is handed to the base class.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Signaling;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal sealed class RemoveCachedPresenceCategorySettingsAsyncOperation<TCacheKey, TCacheValue> :
        AbstractTimeoutableAsyncOperation<object> where TCacheKey : IEquatable<TCacheKey>
                                                  where TCacheValue :
                                                      IPresenceCategorySetting, IEquatable<TCacheValue>
    {
        private readonly IEventReceivalProvider<TCacheValue> cachedInstanceAddedOrUpdatedEventReceivalProvider;
        private readonly IEventReceivalProvider<TCacheValue> cachedInstanceRemovedEventReceivalProvider;
        private readonly IPresenceCategoryCache<TCacheValue> presenceCategoryCache;
        private readonly ICachedPresenceCategorySettingRemovalStrategy<TCacheValue> cachedPresenceCategorySettingRemovalStrategy;
        /// <summary>
        /// A copy of the caller's dictionary, so pruning by the strategy and by removal events
        /// never changes the caller's data; it is concurrent because event handlers remove entries
        /// while DoProcess may still be reading it.
        /// </summary>
        private readonly ConcurrentDictionary<long, TCacheValue> pendingPresenceCategorySettingsByInstanceId;

        public RemoveCachedPresenceCategorySettingsAsyncOperation(
            IDictionary<long, TCacheValue> presenceCategorySettingsByInstanceId,
            IEventReceivalProvider<TCacheValue> cachedInstanceAddedOrUpdatedEventReceivalProvider,
            IEventReceivalProvider<TCacheValue> cachedInstanceRemovedEventReceivalProvider,
            IPresenceCategoryCache<TCacheValue> presenceCategoryCache,
            ICachedPresenceCategorySettingRemovalStrategy<TCacheValue> cachedPresenceCategorySettingRemovalStrategy,
            TimeSpan timeout) : base(timeout)
        {
            AssertionHelper.NotNull(presenceCategorySettingsByInstanceId, "presenceCategorySettingsByInstanceId");
            AssertionHelper.NotNull(cachedInstanceAddedOrUpdatedEventReceivalProvider, "cachedInstanceAddedOrUpdatedEventReceivalProvider");
            AssertionHelper.NotNull(cachedInstanceRemovedEventReceivalProvider, "cachedInstanceRemovedEventReceivalProvider");
            AssertionHelper.NotNull(presenceCategoryCache, "presenceCategoryCache");
            AssertionHelper.NotNull(cachedPresenceCategorySettingRemovalStrategy, "cachedPresenceCategorySettingRemovalStrategy");

            pendingPresenceCategorySettingsByInstanceId = new ConcurrentDictionary<long, TCacheValue>(presenceCategorySettingsByInstanceId);

            this.cachedInstanceAddedOrUpdatedEventReceivalProvider = cachedInstanceAddedOrUpdatedEventReceivalProvider;
            this.cachedInstanceRemovedEventReceivalProvider = cachedInstanceRemovedEventReceivalProvider;
            this.presenceCategoryCache = presenceCategoryCache;
            this.cachedPresenceCategorySettingRemovalStrategy = cachedPresenceCategorySettingRemovalStrategy;
        }

        /// <summary>
        /// The override returns void, so the await below cannot hand a task back; results and
        /// failures leave only through CompleteWithResult or CompleteWithException.
        /// </summary>
        protected override async void DoProcess()
        {
            // The handlers are attached before the removal request is sent, so removal events
            // raised while the request is in flight are not missed.
            cachedInstanceAddedOrUpdatedEventReceivalProvider.EventReceived += OnCachedInstanceAddedOrUpdated;
            cachedInstanceRemovedEventReceivalProvider.EventReceived += OnCachedInstanceRemoved;

            // Captured before filtering so the logs can report how many entries the strategy
            // pruned.
            var pendingCategorySettingsCount = pendingPresenceCategorySettingsByInstanceId.Count;

            Logger.Verbose("Beginning processing of operation to remove '{0}' presence category settings by determining which actually require removal using strategy '{1}'.", pendingCategorySettingsCount, cachedPresenceCategorySettingRemovalStrategy);
            // The strategy removes entries from the pending dictionary in place; whatever it
            // leaves is both what gets sent for removal and what the removed-event handler waits
            // for.
            cachedPresenceCategorySettingRemovalStrategy.FilterPresenceCategorySettingsForRemoval(pendingPresenceCategorySettingsByInstanceId);

            // Early complete anything that was not to be processed in the first place.
            if (!pendingPresenceCategorySettingsByInstanceId.Any())
            {
                Logger.Verbose(
                    "Eagerly completing asynchronous operation to remove '{0}' cached presence category settings as none of the settings require removal.",
                    pendingCategorySettingsCount);

                CompleteWithResult(null);
                return;
            }

            // For example, 5 pending before filtering and 3 after logs that 2 of 5 were already
            // removed or needed no removal.
            var newPendingCategorySettingsCount = pendingPresenceCategorySettingsByInstanceId.Count;

            if (pendingCategorySettingsCount != newPendingCategorySettingsCount)
            {
                Logger.Verbose(
                    "Removing '{0}' cached presence category settings from the underlying cache as '{1}' of a total of '{2}' have already been declared as removed or not requiring removal.",
                    newPendingCategorySettingsCount, pendingCategorySettingsCount - newPendingCategorySettingsCount, pendingCategorySettingsCount);
            }
            else
            {
                Logger.Verbose(
                    "Removing all '{0}' cached presence category settings from the underlying cache as no instances were determined to have already been removed or not requiring removal.",
                    pendingCategorySettingsCount);
            }

            try
            {
                // Returning normally does not complete the operation; completion waits for a
                // removed event for every remaining instance ID.
                await presenceCategoryCache.RemoveCategoryInstancesAsync(pendingPresenceCategorySettingsByInstanceId.Values);
            }
            catch (InvalidOperationException e)
            {
                // Each caught failure becomes a PreferencesSaveException with reason
                // RequestFailure and keeps the original as its inner exception; other exception
                // types are not caught here.
                CompleteWithException(
                    new PreferencesSaveException(
                        "Could not delete presence categories as the operation is invalid at this time. See the inner exception for details.",
                        e,
                        PreferencesOperationFailureReason.RequestFailure));
            }
            catch (WrappedPublishSubscribeException e)
            {
                CompleteWithException(
                    new PreferencesSaveException(
                        "Could not delete presence categories as the request was rejected by the server. See the inner exception for details.",
                        e,
                        PreferencesOperationFailureReason.RequestFailure));
            }
            catch (WrappedRealTimeException e)
            {
                CompleteWithException(
                    new PreferencesSaveException(
                        "Could not publish presence categories as the request failed. See the inner exception for details.",
                        e,
                        PreferencesOperationFailureReason.RequestFailure));
            }
        }

        /// <summary>
        /// Detaches the handlers attached in DoProcess, so later cache events no longer reach this
        /// operation.
        /// </summary>
        protected override void OnComplete()
        {
            cachedInstanceAddedOrUpdatedEventReceivalProvider.EventReceived -= OnCachedInstanceAddedOrUpdated;
            cachedInstanceRemovedEventReceivalProvider.EventReceived -= OnCachedInstanceRemoved;
        }

        private void OnCachedInstanceAddedOrUpdated(object sender, ConsumableEventArgs<TCacheValue> consumableEventArgs)
        {
            var eventData = consumableEventArgs.EventData;

            TCacheValue currentValue;
            // An ID that is not pending leaves currentValue at its default value, which the null
            // check below treats as not pending.
            pendingPresenceCategorySettingsByInstanceId.TryGetValue(eventData.InstanceId, out currentValue);

            if (currentValue == null)
            {
                Logger.Verbose(
                    "Ignoring addition or update of presence category setting with instance ID '{0}' as the category setting is not pending removal by the presence category setting removal operation.",
                    eventData);

                return;
            }

            Logger.Verbose(
                "Consuming cache instance update event for presence category setting with instance ID '{0}' as the category setting is pending removal by this presence category setting removal operation.",
                eventData.InstanceId);

            // The event is consumed, but the setting stays pending; only a removed event clears
            // it.
            consumableEventArgs.Consumed = true;
        }

        private void OnCachedInstanceRemoved(object sender, ConsumableEventArgs<TCacheValue> consumableEventArgs)
        {
            var eventData = consumableEventArgs.EventData;

            TCacheValue removedValue;
            pendingPresenceCategorySettingsByInstanceId.TryGetValue(eventData.InstanceId, out removedValue);

            if (removedValue == null)
            {
                var pendingCategorySettings = pendingPresenceCategorySettingsByInstanceId.Values;
                Logger.Verbose(
                    "Ignoring removal of presence category setting with instance ID '{0}' as the category setting is not pending removal by the presence category setting deletion operation. There are still '{1}' category settings pending removal: '{2}'.",
                    eventData.InstanceId, pendingCategorySettings.Count, String.Join(", ", pendingCategorySettings));

                return;
            }

            // The ID is removed and the event consumed only after it is confirmed as pending;
            // removed events for other IDs stay unconsumed.
            pendingPresenceCategorySettingsByInstanceId.TryRemove(eventData.InstanceId, out removedValue);

            consumableEventArgs.Consumed = true;

            // With IDs 7 and 9 pending, a removed event for 7 leaves 9 and returns; the later
            // event for 9 empties the dictionary and completes the operation with a null result.
            if (pendingPresenceCategorySettingsByInstanceId.Any())
            {
                var pendingCategorySettings = pendingPresenceCategorySettingsByInstanceId.Values;
                Logger.Verbose(
                    "Skipping completing of presence category setting removal operation - but consuming removal event - due to removal of presence category setting '{0}' with instance ID '{1}' as there are still '{2}' category settings pending removal: '{3}'.",
                    eventData, eventData.InstanceId, pendingCategorySettings.Count, String.Join(", ", pendingCategorySettings));

                return;
            }

            Logger.Verbose("Completing presence category setting removal operation - and consuming removal event - as removal of presence category setting '{0}' with instance ID '{1}' was the last pending operation.", eventData, eventData.InstanceId);
            CompleteWithResult(null);
        }
    }
}
