/*
 * Writes a batch of presence category settings to a cache and finishes only when the cache reports
 * back every one of them. DoProcess subscribes to the event provider, then asks the cache to add
 * or update a snapshot of the pending values. Each EventReceived callback removes a matching entry
 * from the shared pending dictionary. The last removal completes the operation with a null result.
 * Listed failures from the cache call end it with a PreferencesSaveException instead, and
 * OnComplete detaches the handler.
 */
using System;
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
    /// <summary>
    /// TCacheValue must implement IEquatable so that a reported setting can be compared by value
    /// with the one waiting under the same instance ID.
    /// </summary>
    internal sealed class AddOrUpdateCachedPresenceCategorySettingsAsyncOperation<TCacheValue> : AbstractTimeoutableAsyncOperation<object> where TCacheValue : IPresenceCategorySetting, IEquatable<TCacheValue>
    {
        private readonly IEventReceivalProvider<TCacheValue> eventReceivalProvider;
        /// <summary>
        /// The caller's dictionary, keyed by instance ID; the operation removes entries from it as
        /// they are confirmed, and it is empty once every setting has been seen.
        /// </summary>
        private readonly IDictionary<long, TCacheValue> pendingPresenceCategorySettingsByInstanceId;
        private readonly IPresenceCategoryCache<TCacheValue> presenceCategoryCache;

        public AddOrUpdateCachedPresenceCategorySettingsAsyncOperation(IDictionary<long, TCacheValue> presenceCategorySettingsByInstanceId,
            IEventReceivalProvider<TCacheValue> eventReceivalProvider, IPresenceCategoryCache<TCacheValue> presenceCategoryCache, TimeSpan timeout) : base(timeout)
        {
            AssertionHelper.NotNull(presenceCategorySettingsByInstanceId, "presenceCategorySettingsByInstanceId");
            AssertionHelper.NotNull(eventReceivalProvider, "eventReceivalProvider");
            AssertionHelper.NotNull(presenceCategoryCache, "presenceCategoryCache");

            // The reference is kept without copying, so the removals made in
            // OnCachedInstanceAddedOrUpdated are visible to whoever passed the dictionary in.
            pendingPresenceCategorySettingsByInstanceId = presenceCategorySettingsByInstanceId;
            this.eventReceivalProvider = eventReceivalProvider;
            this.presenceCategoryCache = presenceCategoryCache;
        }

        protected override async void DoProcess()
        {
            // A snapshot list is sent to the cache because the event handler may remove entries
            // from the live dictionary while the cache call is still running.
            var presenceCategorySettingsToSave = pendingPresenceCategorySettingsByInstanceId.Values.ToList();
            // Subscribing before the cache call means confirmation events raised while
            // AddOrUpdateCategoryInstancesAsync runs are not missed.
            eventReceivalProvider.EventReceived += OnCachedInstanceAddedOrUpdated;

            try
            {
                Logger.Verbose("Beginning processing of operation to add/update '{0}' presence category settings by adding category settings to cache '{1}'.",
                    pendingPresenceCategorySettingsByInstanceId.Values.Count, presenceCategoryCache);
                await presenceCategoryCache.AddOrUpdateCategoryInstancesAsync(presenceCategorySettingsToSave);
            }
            catch (InvalidOperationException e)
            {
                // Each of these handlers wraps the caught exception with RequestFailure as the
                // reason; only the message differs, and other exception types are not caught here.
                CompleteWithException(new PreferencesSaveException("Could not publish presence categories as the operation is invalid at this time. See the inner exception for details.",
                    e, PreferencesOperationFailureReason.RequestFailure));
            }
            catch (ArgumentException e)
            {
                CompleteWithException(new PreferencesSaveException("Could not publish presence categories as invalid arguments were supplied. See the inner exception for details.",
                    e, PreferencesOperationFailureReason.RequestFailure));
            }
            catch (WrappedPublishSubscribeException e)
            {
                CompleteWithException(new PreferencesSaveException("Could not publish presence categories as the request was rejected by the server. See the inner exception for details.",
                    e, PreferencesOperationFailureReason.RequestFailure));
            }
            catch (WrappedOperationFailureException e)
            {
                CompleteWithException(new PreferencesSaveException("Could not publish presence categories as the request failed. See the inner exception for details.",
                    e, PreferencesOperationFailureReason.RequestFailure));
            }
            catch (WrappedRealTimeException e)
            {
                CompleteWithException(new PreferencesSaveException("Could not publish presence categories as the request failed. See the inner exception for details.",
                    e, PreferencesOperationFailureReason.RequestFailure));
            }
        }

        protected override void OnComplete()
        {
            // Detaching on completion stops later cache events from reaching the handler and
            // changing the dictionary after the result is set.
            eventReceivalProvider.EventReceived -= OnCachedInstanceAddedOrUpdated;
        }

        private void OnCachedInstanceAddedOrUpdated(object sender, ConsumableEventArgs<TCacheValue> consumableEventArgs)
        {
            var publishedCategorySetting = consumableEventArgs.EventData;

            // Events for instance IDs this operation is not waiting on are left unconsumed. With
            // an empty pending dictionary, no event ever matches, so this handler never completes
            // the operation.
            if (!pendingPresenceCategorySettingsByInstanceId.ContainsKey(publishedCategorySetting.InstanceId))
            {
                Logger.Verbose("Ignoring addition or update of presence category setting with instance ID '{0}' as the category setting is not pending addition or update by the presence category setting addition/update operation. There are still '{1}' category settings pending addition/update: '{2}'.",
                    publishedCategorySetting.InstanceId, pendingPresenceCategorySettingsByInstanceId.Count,
                    string.Join(", ", pendingPresenceCategorySettingsByInstanceId.Values));
                return;
            }

            var pendingPresenceCategorySetting = pendingPresenceCategorySettingsByInstanceId[publishedCategorySetting.InstanceId];
            // A matching ID alone is not enough: the reported value must equal the pending one by
            // TCacheValue.Equals, otherwise the entry stays pending.
            if (!pendingPresenceCategorySetting.Equals(publishedCategorySetting))
            {
                Logger.Verbose("Ignoring addition or update of presence category setting with instance ID '{0}' as the new value '{1}' is not equal to the value '{2}' pending addition or update by the presence category setting addition/update operation. There are still '{3}' category settings pending addition/update: '{4}'.",
                    publishedCategorySetting.InstanceId, publishedCategorySetting, pendingPresenceCategorySetting,
                    pendingPresenceCategorySettingsByInstanceId.Count, string.Join(", ", pendingPresenceCategorySettingsByInstanceId.Values));
                return;
            }

            // Example: pending holds {1: A, 2: B}. An event carrying B with ID 2 removes key 2 and
            // is consumed, leaving one entry, so nothing completes. A later event with A and ID 1
            // empties the dictionary and calls CompleteWithResult(null).
            pendingPresenceCategorySettingsByInstanceId.Remove(publishedCategorySetting.InstanceId);
            consumableEventArgs.Consumed = true;
            if (pendingPresenceCategorySettingsByInstanceId.Any())
            {
                Logger.Verbose("Skipping completing of presence category setting addition/update operation - but consuming addition/update event - due to update of presence category setting with instance ID '{0}' as there are still '{1}' category settings pending update/addition: '{2}'.",
                    publishedCategorySetting.InstanceId, pendingPresenceCategorySettingsByInstanceId.Count,
                    string.Join(", ", pendingPresenceCategorySettingsByInstanceId.Values));
                return;
            }

            Logger.Verbose("Completing presence category setting addition/update operation - and consuming addition/update event - as addition/update of category setting with instance ID '{0}' was the last pending operation.",
                publishedCategorySetting.InstanceId);
            CompleteWithResult(null);
        }
    }
}
