/*
 * Creates async operations that carry cache changes out against a presence category cache. It
 * covers three cases: adding or updating settings, removing cached settings, and removing
 * conflicted or invalid settings. Each takes the settings to act on keyed by instance id, plus
 * event receival providers for added/updated and removed instances.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPresenceCategorySettingCacheAsyncOperationFactory<TCacheKey, TCacheValue> where TCacheValue : IPresenceCategorySetting, IEquatable<TCacheValue>
    {
        /// <summary>
        /// The add or update operation takes one event receival provider and the presence category
        /// cache.
        /// </summary>
        IAsyncOperation<object> CreateAddOrUpdateCachedPresenceCategorySettingsAsyncOperation(IDictionary<long, TCacheValue> presenceCategorySettingsByInstanceId,
            IEventReceivalProvider<TCacheValue> eventReceivalProvider, IPresenceCategoryCache<TCacheValue> presenceCategoryCache);

        /// <summary>
        /// The removal operation also gets the cached settings by key and the cache policy, which
        /// supplies each value's key and picks the preferred of two values.
        /// </summary>
        IAsyncOperation<object> CreateRemoveCachedPresenceCategorySettingsAsyncOperation(IDictionary<long, TCacheValue> presenceCategorySettingsByInstanceId,
            ConcurrentDictionary<TCacheKey, TCacheValue> cachedPresenceCategorySettingsByKey, IEventReceivalProvider<TCacheValue> cachedInstanceAddedOrUpdatedEventReceivalProvider,
            IEventReceivalProvider<TCacheValue> cachedInstanceRemovedEventReceivalProvider, IPresenceCategoryCache<TCacheValue> presenceCategoryCache,
            IPresenceCategorySettingCachePolicy<TCacheKey, TCacheValue> presenceCategorySettingCachePolicy);

        /// <summary>
        /// Takes the same providers and cache as the removal operation, but no key map or policy.
        /// </summary>
        IAsyncOperation<object> CreateRemoveConflictedOrInvalidPresenceCategorySettingsAsyncOperation(IDictionary<long, TCacheValue> presenceCategorySettingsByInstanceId,
            IEventReceivalProvider<TCacheValue> cachedInstanceAddedOrUpdatedEventReceivalProvider,
            IEventReceivalProvider<TCacheValue> cachedInstanceRemovedEventReceivalProvider, IPresenceCategoryCache<TCacheValue> presenceCategoryCache);
    }
}
