/*
 * Narrows a set of pending removals to the settings still present in a shared cache. For each
 * pending setting, the cache policy computes a key, and the cached entry under that key is looked
 * up. Entries are dropped from the pending dictionary when no key can be computed, when nothing is
 * cached under it, or when the cached item has a different instance ID. The pending dictionary is
 * changed in place.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal sealed class DefaultCachedPresenceCategorySettingRemovalStrategy<TCacheKey, TCacheValue> : ICachedPresenceCategorySettingRemovalStrategy<TCacheValue> where TCacheValue : IPresenceCategorySetting
    {
        private readonly IPresenceCategorySettingCachePolicy<TCacheKey, TCacheValue> presenceCategorySettingCachePolicy;
        /// <summary>
        /// The cache contents shared with the caller; this class only reads it.
        /// </summary>
        private readonly ConcurrentDictionary<TCacheKey, TCacheValue> cachedPresenceCategorySettingsByKey;

        public DefaultCachedPresenceCategorySettingRemovalStrategy(IPresenceCategorySettingCachePolicy<TCacheKey, TCacheValue> presenceCategorySettingCachePolicy, ConcurrentDictionary<TCacheKey, TCacheValue> cachedPresenceCategorySettingsByKey)
        {
            AssertionHelper.NotNull(presenceCategorySettingCachePolicy, "presenceCategorySettingCachePolicy");
            AssertionHelper.NotNull(cachedPresenceCategorySettingsByKey, "cachedPresenceCategorySettingsByKey");

            this.presenceCategorySettingCachePolicy = presenceCategorySettingCachePolicy;
            this.cachedPresenceCategorySettingsByKey = cachedPresenceCategorySettingsByKey;
        }

        public void FilterPresenceCategorySettingsForRemoval(ConcurrentDictionary<long, TCacheValue> pendingPresenceCategorySettingsByInstanceId)
        {
            AssertionHelper.NotNull(pendingPresenceCategorySettingsByInstanceId, "pendingPresenceCategorySettingsByInstanceId");

            // Despite its name, this list holds the entries that will be removed from the pending
            // dictionary, which leaves only settings confirmed in the cache.
            var SettingsToNotRemove = pendingPresenceCategorySettingsByInstanceId.Where(kvp =>
            {
                var presenceCategorySetting = kvp.Value;

                TCacheKey cacheKey;
                try
                {
                    cacheKey = presenceCategorySettingCachePolicy.GetKey(presenceCategorySetting);
                }
                catch (ArgumentException)
                {
                    // If we can't determine the cache key then it can't be in the underlying cached collection
                    return true;
                }

                cachedPresenceCategorySettingsByKey.TryGetValue(cacheKey, out var cachedPresenceCategorySetting);
                // Example: pending {5: A, 7: B}. A maps to key k1, where the cached item has
                // instance 5, so A stays pending. B maps to k2, whose cached item has instance 9,
                // so B is selected and taken out of pending.
                return cachedPresenceCategorySetting == null || cachedPresenceCategorySetting.InstanceId != presenceCategorySetting.InstanceId;
            }).ToList();

            // When every pending setting matched its cached counterpart, the dictionary is left as
            // is.
            if (!SettingsToNotRemove.Any())
            {
                Logger.Verbose("Skipping filtering any of the pending '{0}' cached presence category settings for removal as no instances were determined to have already been removed.", pendingPresenceCategorySettingsByInstanceId.Count);
                return;
            }

            Logger.Verbose("Filtering '{0}' presence category settings pending removal of a total of '{1}' as they are not in the underlying cache of size '{2}': '{3}'.", SettingsToNotRemove.Count, pendingPresenceCategorySettingsByInstanceId.Count, cachedPresenceCategorySettingsByKey.Count, string.Join(", ", SettingsToNotRemove.Select(kvp => kvp.Value)));
            foreach (var kvp in SettingsToNotRemove)
            {
                // TryRemove on a key that is already gone does nothing, so a concurrent removal of
                // the same entry does not throw.
                pendingPresenceCategorySettingsByInstanceId.TryRemove(kvp.Key, out _);
            }
        }
    }
}
