/*
 * Cache of presence category settings with an equatable key type. It adds, updates and removes
 * settings asynchronously, and raises CachedChanged when its contents change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Ucma.Preferences
{
    internal interface IPresenceCategorySettingCache<TCacheKey, TCacheValue> : IDisposable
        where TCacheKey : IEquatable<TCacheKey>
        where TCacheValue : IPresenceCategorySetting
    {
        event EventHandler<PresenceCategorySettingCacheContentsChangedEventArgs<TCacheValue>> CachedChanged;

        Task InitializationTask { get; }

        /// <summary>
        /// Values come as a plain sequence here, not as a map by instance id as in the presence
        /// category cache.
        /// </summary>
        IEnumerable<TCacheValue> Values { get; }

        Task AddOrUpdatePresenceCategorySettingsAsync(IEnumerable<TCacheValue> presenceCategorySettings);

        Task RemovePresenceCategorySettingsAsync(IEnumerable<TCacheValue> presenceCategorySettings);
    }
}
