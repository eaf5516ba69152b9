/*
 * Builds the asynchronous operations that add, update or remove cached presence category settings,
 * checking every argument for null and giving each operation the timeout set at construction. Both
 * removal methods create the same removal operation type and differ only in the removal strategy
 * they pass in. One builds a fresh default strategy on each call from the cache policy and the
 * keyed dictionary of cached settings. The other reuses one conflicted-or-invalid strategy that
 * every such call shares. The factory keeps no other state, so its methods may be called in any
 * order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal sealed class PresenceCategorySettingCacheAsyncOperationFactory<TCacheKey, TCacheValue> :
        IPresenceCategorySettingCacheAsyncOperationFactory<TCacheKey, TCacheValue>
        where TCacheKey : IEquatable<TCacheKey> where TCacheValue :
            IPresenceCategorySetting, IEquatable<TCacheValue>
    {
        /// <summary>
        /// Passed unchanged to the constructor of every operation this factory creates.
        /// </summary>
        private readonly TimeSpan timeout;
        /// <summary>
        /// Created once per factory and shared by every operation from
        /// CreateRemoveConflictedOrInvalidPresenceCategorySettingsAsyncOperation; its constructor
        /// takes no arguments, so one instance serves every call.
        /// </summary>
        private readonly ICachedPresenceCategorySettingRemovalStrategy<TCacheValue> conflictedOrInvalidCachedPresenceCategorySettingRemovalStrategy =
            new ConflictedOrInvalidCachedPresenceCategorySettingRemovalStrategy<TCacheValue>();

        public PresenceCategorySettingCacheAsyncOperationFactory(TimeSpan timeout)
        {
            this.timeout = timeout;
        }

        public IAsyncOperation<object> CreateAddOrUpdateCachedPresenceCategorySettingsAsyncOperation(
            IDictionary<long, TCacheValue> presenceCategorySettingsByInstanceId,
            IEventReceivalProvider<TCacheValue> eventReceivalProvider,
            IPresenceCategoryCache<TCacheValue> presenceCategoryCache)
        {
            AssertionHelper.NotNull(presenceCategorySettingsByInstanceId, "presenceCategorySettingsByInstanceId");
            AssertionHelper.NotNull(eventReceivalProvider, "eventReceivalProvider");
            AssertionHelper.NotNull(presenceCategoryCache, "presenceCategoryCache");

            // Only one event provider goes to this operation, whereas the removal operations
            // listen for both added-or-updated and removed events.
            return new AddOrUpdateCachedPresenceCategorySettingsAsyncOperation<TCacheValue>(
                presenceCategorySettingsByInstanceId,
                eventReceivalProvider,
                presenceCategoryCache,
                timeout);
        }

        public IAsyncOperation<object> CreateRemoveCachedPresenceCategorySettingsAsyncOperation(
            IDictionary<long, TCacheValue> presenceCategorySettingsByInstanceId,
            ConcurrentDictionary<TCacheKey, TCacheValue> cachedPresenceCategorySettingsByKey,
            IEventReceivalProvider<TCacheValue> cachedInstanceAddedOrUpdatedEventReceivalProvider,
            IEventReceivalProvider<TCacheValue> cachedInstanceRemovedEventReceivalProvider,
            IPresenceCategoryCache<TCacheValue> presenceCategoryCache,
            IPresenceCategorySettingCachePolicy<TCacheKey, TCacheValue> presenceCategorySettingCachePolicy)
        {
            AssertionHelper.NotNull(presenceCategorySettingsByInstanceId, "presenceCategorySettingsByInstanceId");
            AssertionHelper.NotNull(cachedPresenceCategorySettingsByKey, "cachedPresenceCategorySettingsByKey");
            AssertionHelper.NotNull(cachedInstanceAddedOrUpdatedEventReceivalProvider, "cachedInstanceAddedOrUpdatedEventReceivalProvider");
            AssertionHelper.NotNull(cachedInstanceRemovedEventReceivalProvider, "cachedInstanceRemovedEventReceivalProvider");
            AssertionHelper.NotNull(presenceCategoryCache, "presenceCategoryCache");
            AssertionHelper.NotNull(presenceCategorySettingCachePolicy, "presenceCategorySettingCachePolicy");

            // The keyed dictionary and the policy are used only to build the default strategy,
            // which decides which settings really need removal; the operation itself never
            // receives them.
            return new RemoveCachedPresenceCategorySettingsAsyncOperation<TCacheKey, TCacheValue>(
                presenceCategorySettingsByInstanceId,
                cachedInstanceAddedOrUpdatedEventReceivalProvider,
                cachedInstanceRemovedEventReceivalProvider,
                presenceCategoryCache,
                new DefaultCachedPresenceCategorySettingRemovalStrategy<TCacheKey, TCacheValue>(presenceCategorySettingCachePolicy, cachedPresenceCategorySettingsByKey),
                timeout);
        }

        public IAsyncOperation<object> CreateRemoveConflictedOrInvalidPresenceCategorySettingsAsyncOperation(
            IDictionary<long, TCacheValue> presenceCategorySettingsByInstanceId,
            IEventReceivalProvider<TCacheValue> cachedInstanceAddedOrUpdatedEventReceivalProvider,
            IEventReceivalProvider<TCacheValue> cachedInstanceRemovedEventReceivalProvider,
            IPresenceCategoryCache<TCacheValue> presenceCategoryCache)
        {
            AssertionHelper.NotNull(presenceCategorySettingsByInstanceId, "presenceCategorySettingsByInstanceId");
            AssertionHelper.NotNull(cachedInstanceAddedOrUpdatedEventReceivalProvider, "cachedInstanceAddedOrUpdatedEventReceivalProvider");
            AssertionHelper.NotNull(cachedInstanceRemovedEventReceivalProvider, "cachedInstanceRemovedEventReceivalProvider");
            AssertionHelper.NotNull(presenceCategoryCache, "presenceCategoryCache");

            // Same operation type as in the default removal, but with the shared strategy, so the
            // caller supplies no policy or keyed dictionary.
            return new RemoveCachedPresenceCategorySettingsAsyncOperation<TCacheKey, TCacheValue>(
                presenceCategorySettingsByInstanceId,
                cachedInstanceAddedOrUpdatedEventReceivalProvider,
                cachedInstanceRemovedEventReceivalProvider,
                presenceCategoryCache,
                conflictedOrInvalidCachedPresenceCategorySettingRemovalStrategy,
                timeout);
        }
    }
}
